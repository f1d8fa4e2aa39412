/*
 * Holds a customer's address fields, user number, date and a list of license entries, plus a hash
 * over the data. A new instance starts with every address field set to a single space, an empty
 * license list and today's date. createHash stores what Crypt.generateLicenceDataHash returns for
 * this object and the given date.
 */
namespace FmWeb.Blazor.Tasks.License
{
    public class LicenseData
    {
        private const string leer = " ";
        // Adresse 
        public string Firma { get; set; }
        public string Name2 { get; set; }
        public string Strasse { get; set; }
        public string Plz { get; set; }
        public string Ort { get; set; }
        public string Telefon { get; set; }
        public string Telefax { get; set; }
        public string Ansprechpartner { get; set; }
        public string EMail { get; set; }

        public string BenutzerNr { get; set; }
        public DateTime Datum { get; set; }
        public string Hash { get; set; }
        public List<LicenseEntryData> Licenses { get; set; }

        public LicenseData()
        {
            Firma = leer;
            Name2 = leer;
            Strasse = leer;
            Plz = leer;
            Ort = leer;
            Telefon = leer;
            Telefax = leer;
            Ansprechpartner = leer;
            EMail = leer;

            Licenses = new List<LicenseEntryData>();

            Datum = DateTime.Today;

        }
        public LicenseData(string benutzerNr) : this()
        {
            BenutzerNr = benutzerNr;
        }

        /// <summary>
        /// Hash is set only here, so it does not follow later changes to the object until this
        /// method is called again.
        /// </summary>
        public void createHash(DateTime date)
        {
            Hash = Crypt.generateLicenceDataHash(this, date);
        }
    }
}
