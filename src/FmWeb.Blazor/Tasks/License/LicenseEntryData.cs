/*
 * Describes one license entry by type, name, count and validity range. The full constructor
 * assigns every field before it computes Hash from them and the user number. The empty constructor
 * leaves Hash unset.
 */
namespace FmWeb.Blazor.Tasks.License
{
    public class LicenseEntryData
    {

        public int Type { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Hash { get; set; }

        public LicenseEntryData()
        { }

        public LicenseEntryData(int type, string name, int count,
                                DateTime beginDate, DateTime endDate, string benutzerNr) : this()
        {
            Type = type;
            Name = name;
            Count = count;
            BeginDate = beginDate;
            EndDate = endDate;
            Hash = Crypt.generateLicenceEntryDataHash(this, benutzerNr);
        }

    }
}
