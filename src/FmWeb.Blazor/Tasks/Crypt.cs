/*
 * Builds MD5 hashes as lowercase hex strings over license fields joined with a fixed salt, and
 * checks a given hash against a freshly computed one.
 */
using System.Security.Cryptography;
using System.Text;
using FmWeb.Blazor.Tasks.License;

namespace FmWeb.Blazor.Tasks;

public static class Crypt
{
    public static string generateLicenceDataHash(LicenseData data, DateTime date)
    {
        // Dates go through ToShortDateString, which follows the current culture, so the same data
        // hashes differently under another date format.
        return getMd5Hash(data.BenutzerNr + data.Licenses.Count + date.ToShortDateString() + "<licence-data-salt>");
    }

    public static string generateLicenceEntryDataHash(LicenseEntryData data, string benutzerNr)
    {
        return getMd5Hash(data.Count.ToString() + data.Type + benutzerNr + data.EndDate.ToShortDateString() +
                          data.BeginDate.ToShortDateString() + "<licence-entry-salt>");
    }

    public static string getMd5Hash(string input)
    {
        var md5 = MD5.Create();
        var data = md5.ComputeHash(Encoding.Default.GetBytes(input));
        var sBuilder = new StringBuilder();
        for (var i = 0; i < data.Length; i++)
        {
            // Format x2 gives two lowercase hex digits per byte, so the 16-byte MD5 result becomes
            // a 32-character string.
            sBuilder.Append(data[i].ToString("x2"));
        }

        return sBuilder.ToString();
    }

    public static bool verifyMd5Hash(string input, string hash)
    {
        var hashOfInput = getMd5Hash(input);

        // Case is ignored, so an uppercase hex hash also matches.
        return StringComparer.OrdinalIgnoreCase.Compare(hashOfInput, hash) == 0;
    }
}
