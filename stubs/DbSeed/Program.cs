// Stand-in for the existing databases (SQL Server here is SQLite, see the README): creates the
// system database and one database per tenant with the project's own contexts and fills them with
// a small demo data set. Usage: dotnet run --project stubs/DbSeed [-- <data folder>]
using ClientDb;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using SystemDb;

var folder = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
Directory.CreateDirectory(folder);

// Here UseSqlServer is the stub extension, which passes this file-path connection string to EF
// Core's SQLite provider. The real SQL Server provider would read Data Source as a server name,
// not as a database file.
using (var system = new FpSystemContext(new DbContextOptionsBuilder<FpSystemContext>().UseSqlServer($"Data Source={Path.Combine(folder, "FpSystem.db")}").Options))
{
    system.Database.EnsureDeleted();
    system.Database.EnsureCreated();
    DemoData.FillSystem(system);
    foreach (var tenant in system.Mandantens.ToList())
    {
        var file = Path.Combine(folder, $"Flottenmanager{tenant.Nr.Value:000}.db");
        using var tenantDb = new Flottenmanager001Context(new DbContextOptionsBuilder<Flottenmanager001Context>().UseSqlServer($"Data Source={file}").Options);
        tenantDb.Database.EnsureDeleted();
        tenantDb.Database.EnsureCreated();
        DemoData.FillTenant(tenantDb, tenant);
        Console.WriteLine($"Mandant {tenant.Bezeichnung}: {file}");
    }
}
Console.WriteLine($"Systemdatenbank: {Path.Combine(folder, "FpSystem.db")}");
DemoData.FillClients(folder);
Console.WriteLine($"ClientDB: {Path.Combine(folder, "Clients.db")}, {Path.Combine(folder, "Template", "example.xlsx")}");

public static class DemoData
{
    public static void FillSystem(FpSystemContext system)
    {
        var now = DateTime.Now;
        system.Mandantens.AddRange(
            new Mandanten { Kartnr = 1, Nr = 1, Bezeichnung = "Fuhrpark Nord", Angelegt = now },
            new Mandanten { Kartnr = 2, Nr = 2, Bezeichnung = "Fuhrpark Süd", Angelegt = now });
        system.Benutzers.AddRange(
            new Benutzer { Kartnr = 1, Benutzer1 = "Anna Admin", Kennwort = "admin", Gesperrt = false, Angelegt = now },
            new Benutzer { Kartnr = 2, Benutzer1 = "Bernd Büro", Kennwort = "buero", Angelegt = now },
            new Benutzer { Kartnr = 3, Benutzer1 = "Gesperrter Benutzer", Kennwort = "gesperrt", Gesperrt = true, Angelegt = now });
        // Anna may work in both tenants, Bernd only in Fuhrpark Süd.
        system.BezBenMen.AddRange(
            new BezBenMan { KeyBenutzer = 1, KeyMandant = 1 },
            new BezBenMan { KeyBenutzer = 1, KeyMandant = 2 },
            new BezBenMan { KeyBenutzer = 2, KeyMandant = 2 });
        // Anna's permitted location in Fuhrpark Nord (used when FmSettings.ShowOnlyAllowedDataToUser is on).
        system.BenutzerStandortes.Add(new BenutzerStandorte { IdBenutzer = 1, IdMandant = 1, IdStandort = 1 });
        // Not licensed: the renewal on the background tasks page asks the licence portal stand-in, which refuses.
        system.Registrierungs.Add(new Registrierung { Kundennr = "K-1000", Aktivierungskey = "DEMO", Hardwarehash = "0123456789abcdef0123456789abcdef", Doregistering = false, LizenzStatus = 1 });
        // The tasks' settings point at the stand-ins: SMTP on 127.0.0.1:2525 (aiosmtpd) and the fleet API of stubs/ExternalServices.
        system.Konfigurations.AddRange(
            new SystemDb.Konfiguration { Key = "MailTaskSettings", Geaendert = now, Value = JsonConvert.SerializeObject(new { SmtpServer = "127.0.0.1", SmtpUser = "webres@mailer.example", SmtpPassword = "", SmtpPort = 2525, UseSsl = false, SendMailForTenantIds = new[] { 1, 2 }, IsEnabled = true, WaitFor = 1 }) },
            new SystemDb.Konfiguration { Key = "FleetSyncTaskSettings", Geaendert = now, Value = JsonConvert.SerializeObject(new { ApiUser = "demo", ApiKey = "demo-key", SendMailForTenantIds = new[] { 1 }, IsEnabled = true, WaitFor = 60 }) });
        system.SaveChanges();
    }

    public static void FillTenant(Flottenmanager001Context tenantDb, Mandanten tenant)
    {
        var now = DateTime.Now;
        tenantDb.Standorts.AddRange(
            new Standort { Id = 1, Bezeichnung = "Zentrale" },
            new Standort { Id = 2, Bezeichnung = "Außenstelle" });
        tenantDb.Fahrers.AddRange(
            new Fahrer { Id = 1, Vorname = "Max", Name = "Mustermann", Kennwort = "max", Email = "max.mustermann@example.org", Handy = "0170 1111111", IdStandort = 1, Anrede = "Herr", Angelegt = now },
            new Fahrer { Id = 2, Vorname = "Erika", Name = "Musterfrau", Kennwort = "erika", Email = "erika.musterfrau@example.org", Handy = "0170 2222222", IdStandort = 1, Anrede = "Frau", ResManager = true, Angelegt = now },
            new Fahrer { Id = 3, Vorname = "Gesperrt", Name = "Fahrer", Kennwort = "gesperrt", IdStandort = 2, Fahrersperre = true, Angelegt = now });

        // Vehicles: a Fuhrpark row and a Kfz row with the same Pkwnr each. Pool 1 is the general
        // WebRes pool, pool 2 is open to the drivers with a pool right (Max).
        tenantDb.Markens.AddRange(new Marken { Count = 1, Bezeichnung = "VW" }, new Marken { Count = 2, Bezeichnung = "Opel" });
        tenantDb.Modelles.AddRange(new Modelle { Count = 1, Bezeichnung = "Golf" }, new Modelle { Count = 2, Bezeichnung = "Passat" }, new Modelle { Count = 3, Bezeichnung = "Astra" });
        tenantDb.Bauartens.AddRange(new Bauarten { Count = 1, Bezeichnung = "Limousine" }, new Bauarten { Count = 2, Bezeichnung = "Kombi" });
        tenantDb.Pools.AddRange(new Pool { Id = 1, Bezeichnung = "WebRes", Angelegt = now }, new Pool { Id = 2, Bezeichnung = "Zentrale", Angelegt = now });
        tenantDb.FahrerFahrzeugPools.Add(new FahrerFahrzeugPool { FahrerId = 1, FahrzeugPoolId = 2, Geaendert = now });
        AddVehicle(tenantDb, 101, "HH-FM 101", 1, 1, 1, 1, 5, 12500);
        AddVehicle(tenantDb, 102, "HH-FM 102", 1, 2, 2, 1, 5, 48200);
        AddVehicle(tenantDb, 103, "HH-FM 103", 2, 3, 2, 2, 5, 30100);
        tenantDb.Fuhrparks.Find(103).IdStandort = 2;
        tenantDb.WebResCountries.AddRange(new WebResCountry { Id = 1, Name = "Deutschland", Code = "DE" }, new WebResCountry { Id = 2, Name = "Österreich", Code = "AT" });
        tenantDb.Kostenstellens.AddRange(new Kostenstellen { Id = 1, Bezeichnung = "100 Vertrieb" }, new Kostenstellen { Id = 2, Bezeichnung = "200 Technik" });

        // Driving-service order (FDA) lookups and captions.
        tenantDb.Fachbereiches.AddRange(new Fachbereich { Id = 1, Bezeichnung = "Verwaltung" }, new Fachbereich { Id = 2, Bezeichnung = "Technik" });
        tenantDb.Startortes.AddRange(new Startorte { Id = 1, Bezeichnung = "Hauptgebäude" }, new Startorte { Id = 2, Bezeichnung = "Werk 2" });
        tenantDb.Reisezweckes.AddRange(new Reisezwecke { Id = 1, Bezeichnung = "Kundentermin" }, new Reisezwecke { Id = 2, Bezeichnung = "Schulung" });
        tenantDb.FdaOptionTextes.AddRange(new FdaOptionTexte { Id = 1, Bezeichnung = "Kindersitz" }, new FdaOptionTexte { Id = 2, Bezeichnung = "Großes Gepäck" });
        var captions = new[] { "Fachbereich", "Ansprechpartner", "Telefon", "Zimmer", "Datum Beginn", "Datum Ende", "Abfahrtszeit", "Startort", "Fahrziel", "PLZ / Ort", "Straße / Nr.", "Abfahrtsort", "Hinweis", "Reisezweck", "Hinweis Reisezweck", "Veranstaltung Beginn", "Veranstaltung Ende", "Rückkehr" };
        tenantDb.FdaForms.AddRange(captions.Select((caption, i) => new FdaForm { Id = i + 1, Keyname = $"FDA_KEY_CAP_DE_{i}", Caption = caption }));
        tenantDb.FdaForms.AddRange(
            new FdaForm { Id = 101, Keyname = "FDA_KEY_OPT_DE_0", Caption = "Mit Kraftfahrer" },
            new FdaForm { Id = 102, Keyname = "FDA_KEY_OPT_DE_1", Caption = "Selbstfahrer" },
            new FdaForm { Id = 103, Keyname = "FDA_KEY_OPT_DE_4", Caption = "Unterlagen" },
            new FdaForm { Id = 104, Keyname = "FDA_KEY_OPT_DE_5", Caption = "Kein Kraftfahrereinsatz" });

        // Mail templates of the WebRes area (Bereich 10) and the settings that use them.
        tenantDb.EmailVorlagens.AddRange(
            new EmailVorlagen { Id = 1, Bereich = 10, BereichName = "WebRes", Typ = 1, Format = "HTML", Betreff = "Neue Reservierungsanfrage", Bodytext = "<p>{fahrername} ({reservierertelefon}) möchte {kennzeichen} von {startzeitpunkt} bis {endzeitpunkt} nach {zielort} reservieren.</p><p>{bestaetigen} {ablehnen} {bearbeiten}</p>" },
            new EmailVorlagen { Id = 2, Bereich = 10, BereichName = "WebRes", Typ = 2, Format = "HTML", Betreff = "Antwort auf Ihre Reservierung", Bodytext = "<p>Hallo {fahrername}, Ihre Reservierung {reservierungsnummer} ({kennzeichen}, {startzeitpunkt}) wurde von {verantwortlicher} bearbeitet: {status}.</p>" },
            new EmailVorlagen { Id = 3, Bereich = 10, BereichName = "WebRes", Typ = 3, Format = "HTML", Betreff = "Mitfahrt", Bodytext = "<p>{mitfahrername} fährt bei {fahrername} mit ({kennzeichen}, {startzeitpunkt}).</p>" },
            new EmailVorlagen { Id = 4, Bereich = 10, BereichName = "WebRes", Typ = 4, Format = "HTML", Betreff = "Fahrt abgesagt", Bodytext = "<p>Hallo {mitfahrername}, die Fahrt von {fahrername} am {startzeitpunkt} wurde abgesagt ({status}).</p>" },
            new EmailVorlagen { Id = 5, Bereich = 1, BereichName = "Flottenmanager", Typ = 1, Format = "HTML", Betreff = "TÜV fällig", Bodytext = "<p>Für {kennzeichen} ist der TÜV fällig.</p>" });
        tenantDb.Konfigurations.Add(new ClientDb.Konfiguration
        {
            Key = "WebResSettings",
            Geaendert = now,
            Value = JsonConvert.SerializeObject(new
            {
                CanReserveForFutureInDays = 90,
                ShowReservationsFFutureInDays = 90,
                ShowReservationFromPastInDays = 30,
                PoolId = 1,
                VehicleSelectionType = 0,
                CanAppendAppointment = true,
                LocationIsNotOptional = true,
                ReservationRequestMailTemplateId = 1,
                ReservationAnswerMailTemplateId = 2,
                AppendReservationMailTemplateId = 3,
                DriverRejectReservationWithAdditionalDriversMailTemplateId = 4,
                ShouldSendReservationRequestMail = true,
                ShouldSendReservationAnswerMail = true,
                ShouldSendAppendReservationMail = true,
                ShouldSendDriverRejectReservationWithAdditionalDrivers = true,
                HasDrivingServiceRequest = true,
                MinTimeInFutureInMinutesForReservation = 30,
                ShowVehicleUtilisation = true,
            }),
        });

        // Reservations: own and ride-share rides of Max, an open request with a driving-service
        // order, and past trips for the logbook.
        var today = DateTime.Today;
        tenantDb.Fahrdienstauftrags.Add(new Fahrdienstauftrag { Id = 1, IdFachbereich = 1, IdStartorte = 1, IdReisezwecke = 1, Ansprechpartner = "Max Mustermann", Telefon = "0170 1111111", DateStart = today.AddDays(3), DateEnde = today.AddDays(3), Fahrziel = "Hamburg Messe", Angelegt = now, DurchIdFahrer = 1 });
        tenantDb.Kalenders.AddRange(
            new Kalender { EventId = 1, IdFahrer = 1, ResDurch = 1, IdFuhrpark = 101, StartDateTime = today.AddDays(1).AddHours(8), EndDateTime = today.AddDays(1).AddHours(17), Subject = "Kundentermin", Location = "Berlin", Country = "Deutschland", CountPassenger = 1, AdditionalDriverIds = "[2]", ResStatus = 5, ResAntwortDurch = 2, IdKostenstellen = 1, Created = now },
            new Kalender { EventId = 2, IdFahrer = 1, ResDurch = 1, IdFuhrpark = 102, StartDateTime = today.AddDays(3).AddHours(9), EndDateTime = today.AddDays(3).AddHours(15), Subject = "Messe", Location = "Hamburg", Country = "Deutschland", CountPassenger = 0, ResStatus = 1, IdFda = 1, IdKostenstellen = 2, Created = now },
            new Kalender { EventId = 3, IdFahrer = 1, ResDurch = 1, IdFuhrpark = 101, StartDateTime = today.AddDays(-2).AddHours(8), EndDateTime = today.AddDays(-2).AddHours(12), Subject = "Werkstattfahrt", Location = "Hamburg", Country = "Deutschland", ResStatus = 5, KmStart = 12300, KmEnde = 12380, Created = now },
            new Kalender { EventId = 4, IdFahrer = 2, ResDurch = 2, IdFuhrpark = 103, StartDateTime = today.AddDays(2).AddHours(10), EndDateTime = today.AddDays(2).AddHours(16), Subject = "Schulung", Location = "Bremen", Country = "Deutschland", ResStatus = 5, Created = now });
        tenantDb.SaveChanges();
        FillVehicleDetails(tenantDb, today, now);
    }

    /// <summary>The lookups and records of the vehicle page's tabs (HH-FM 101 is a leasing vehicle).</summary>
    private static void FillVehicleDetails(Flottenmanager001Context tenantDb, DateTime today, DateTime now)
    {
        tenantDb.Treibstoffes.AddRange(new Treibstoffe { Count = 1, Bezeichnung = "Benzin" }, new Treibstoffe { Count = 2, Bezeichnung = "Diesel" }, new Treibstoffe { Count = 12, Bezeichnung = "Elektro" });
        foreach (var kfz in tenantDb.Kfzs)
        {
            kfz.IdTreibstoffe = 1;
        }
        tenantDb.Fuhrparks.Find(101).Leasing = true;
        tenantDb.Fuhrparks.Find(101).IdFahrer = 1;
        tenantDb.Adressens.AddRange(
            new Adressen { Id = 1, Typ = 1, Name = "Leasing Nord GmbH", Ort = "Hamburg" },
            new Adressen { Id = 2, Typ = 2, Name = "Autohaus", Name2 = "am Hafen", Strassenr = "Hafenstraße 1", Plz = "20457", Ort = "Hamburg", Telefon = "040 123456" },
            new Adressen { Id = 3, Typ = 7, Name = "Versicherung AG", Ort = "München" });
        tenantDb.Kfzs.Find(101).IdAdressenAutohaus = 2;
        tenantDb.Leasings.AddRange(
            new Leasing { Id = 1, IdFuhrpark = 101, IdAdressen = 1, VertrTyp = 2000, VertrNr = "L-2024-001", VertrStart = today.AddYears(-1), VertrEnde = today.AddYears(2), VertrBetrag = 389.50m, Angelegt = now },
            new Leasing { Id = 2, IdFuhrpark = 101, IdAdressen = 1, VertrTyp = 1000, VertrNr = "W-2024-002", VertrStart = today.AddYears(-1), VertrEnde = today.AddYears(2), VertrBetrag = 45.00m, Angelegt = now });
        tenantDb.Kostenartens.AddRange(new Kostenarten { Count = 1, Kostenart = "Tanken" }, new Kostenarten { Count = 2, Kostenart = "Wartung" });
        tenantDb.Warensortes.AddRange(new Warensorte { Id = 1, Bezeichnung = "Super E10" }, new Warensorte { Id = 2, Bezeichnung = "Diesel" });
        tenantDb.Mwsts.AddRange(new Mwst { Id = 1, MwstSatz = 19, GueltigVon = new DateTime(2007, 1, 1) }, new Mwst { Id = 2, MwstSatz = 7, GueltigVon = new DateTime(2007, 1, 1) });
        tenantDb.StromMixes.Add(new StromMix { Count = 1, Bezeichnung = "Ökostrom", Green = true });
        tenantDb.Beleges.Add(new Belege { Zaehler = 1, Pkwnr = 101, Belegdatum = today.AddDays(-10), IdKostenarten = 1, Kostenart = "Tanken", Warensorte = "Super E10", Kmstand = 12200, LtrKraftstoff = 42.5, Euro = 76.45, Mwst = 19 });
        tenantDb.Zahlungens.AddRange(new Zahlungen { Count = 1, Bezeichnung = "jährlich" }, new Zahlungen { Count = 2, Bezeichnung = "monatlich" });
        tenantDb.Kontos.Add(new Konto { Count = 1, Bezeichnung = "Geschäftskonto" });
        tenantDb.Versicherungsarts.AddRange(new Versicherungsart { Count = 1, Bezeichnung = "Haftpflicht" }, new Versicherungsart { Count = 2, Bezeichnung = "Vollkasko" });
        tenantDb.Sfs.AddRange(new Sf { Id = 1, IdNr = 1, Klasse = "SF 1", Land = "DEU" }, new Sf { Id = 2, IdNr = 2, Klasse = "SF 2", Land = "DEU" });
        foreach (var pkwnr in new[] { 101, 102, 103 })
        {
            tenantDb.Versicherungs.Add(new Versicherung { IdFuhrpark = pkwnr, IdAdressenVersich = 3, IdVersicherungsart = 2, Vertrnr = $"V-{pkwnr}", IdSf1 = 1, IdSf2 = 2, IdZahlungsweise = 1, IdVkonto = 1, Sf1Betrag = 420m, Sf2Betrag = 610m, AngelegtAm = now });
        }
        tenantDb.HisVersicherungs.Add(new HisVersicherung { IdFuhrpark = 101, IdAdressenVersich = 3, Vertrnr = "V-101-alt" });
        tenantDb.Feiertages.AddRange(
            new Feiertage { Id = 1, Datum = new DateTime(today.Year, 12, 25), NameFeiertag = "1. Weihnachtstag" },
            new Feiertage { Id = 2, Datum = new DateTime(today.Year, 12, 26), NameFeiertag = "2. Weihnachtstag" });
        tenantDb.Schaedens.Add(new Schaeden { Id = 1, IdFuhrpark = 101, IdFahrer = 1, SDatum = today.AddDays(-30), Kurztext = "Kratzer Stoßstange", Kmstand = 11800, KostenSumme = 450, KostenEigenanteil = 150, Angelegt = now });
        // The driver page's tabs: licence classes, vacation, trainings, fines and a sent mail of Max.
        tenantDb.Fahrerlaubnis.AddRange(new Fahrerlaubni { Id = 1, Klasse = "B" }, new Fahrerlaubni { Id = 2, Klasse = "BE" }, new Fahrerlaubni { Id = 3, Klasse = "C1" });
        tenantDb.FahrerRefs.Add(new FahrerRef { IdFahrer = 1, IdFahrerlaubnis = 1, ErlaubnisSeit = new DateTime(2010, 5, 1), Angelegt = now });
        tenantDb.FahrerUrlaubs.Add(new FahrerUrlaub { IdFahrer = 1, Start = today.AddDays(20), Ende = today.AddDays(24), Tage = 5, Genehmigt = true, Angelegt = now });
        tenantDb.Weiterbildungs.AddRange(new Weiterbildung { Id = 1, Bezeichnung = "Fahrsicherheitstraining" }, new Weiterbildung { Id = 2, Bezeichnung = "Ladungssicherung" });
        tenantDb.FahrerWeiterbildungs.Add(new FahrerWeiterbildung { IdFahrer = 1, IdWeiterbildung = 1, Prueftag = today.AddMonths(-3), Angelegt = now });
        tenantDb.Vergkatalogs.Add(new Vergkatalog { Id = 1, Tatvorwurf = "Geschwindigkeitsüberschreitung 21-25 km/h" });
        tenantDb.Strafmandates.Add(new Strafmandate { IdFahrer = 1, IdFuhrpark = 101, IdVergkatalog = 1, Eingang = today.AddDays(-15), Aktenzeichen = "AZ 4711", Busgeld = 115, Punkte = 1, Angelegt = now });
        tenantDb.Emails.Add(new Email { User = 1, Mailadresse = "max.mustermann@example.org", Absender = "webres@mailer.example", Betreff = "Willkommen", Nachricht = "<p>Willkommen</p>", Status = 1, Erstellt = now, Gesendet = now });
        tenantDb.Emails.Add(new Email { User = 2, Mailadresse = "erika.musterfrau@example.org", Absender = "webres@mailer.example", Betreff = "Führerscheinkontrolle fällig", Nachricht = "<p>Bitte legen Sie Ihren Führerschein vor.</p>", Status = 0, Erstellt = now });
        tenantDb.Kalenders.Add(new Kalender { EventId = 10, IdFuhrpark = 101, StartDateTime = today.AddDays(7).AddHours(8), EndDateTime = today.AddDays(7).AddHours(12), Subject = "Inspektion", Location = "Autohaus am Hafen", Created = now });
        tenantDb.SaveChanges();
    }

    /// <summary>The console program ClientDB: its Clients table (SQLite here) and its Excel template.</summary>
    public static void FillClients(string folder)
    {
        using var clients = new Microsoft.Data.Sqlite.SqliteConnection($"Data Source={Path.Combine(folder, "Clients.db")}");
        clients.Open();
        using var create = clients.CreateCommand();
        create.CommandText = "DROP TABLE IF EXISTS Clients; CREATE TABLE Clients (Id INTEGER PRIMARY KEY, Name TEXT, BirthDate TEXT, PhoneNumber TEXT, Address TEXT, SocialNumber TEXT)";
        create.ExecuteNonQuery();
        foreach (var (name, birthDate, phone, address, socialNumber) in new[]
        {
            ("Иван Петров", "1985-03-12", "+7 900 111-22-33", "Москва, ул. Ленина 1", "123-456-789 01"),
            ("Анна Смирнова", "1990-11-02", "+7 900 444-55-66", "Казань, ул. Баумана 5", "234-567-890 12"),
            ("Олег Козлов", "1978-06-25", "+7 900 777-88-99", "Самара, ул. Куйбышева 10", "345-678-901 23"),
        })
        {
            using var insert = clients.CreateCommand();
            insert.CommandText = "INSERT INTO Clients (Name, BirthDate, PhoneNumber, Address, SocialNumber) VALUES (@name, @birthDate, @phone, @address, @socialNumber)";
            insert.Parameters.AddWithValue("@name", name);
            insert.Parameters.AddWithValue("@birthDate", birthDate);
            insert.Parameters.AddWithValue("@phone", phone);
            insert.Parameters.AddWithValue("@address", address);
            insert.Parameters.AddWithValue("@socialNumber", socialNumber);
            insert.ExecuteNonQuery();
        }

        // The program writes the values beside these labels (column 2, rows 3-8) and under these headers (row 4, columns 4-9).
        Directory.CreateDirectory(Path.Combine(folder, "Template"));
        using var template = new ClosedXML.Excel.XLWorkbook();
        var sheet = template.AddWorksheet("Client");
        string[] fields = { "Id", "Name", "BirthDate", "PhoneNumber", "Address", "SocialNumber" };
        for (var i = 0; i < fields.Length; i++)
        {
            sheet.Cell(3 + i, 1).Value = fields[i];
            sheet.Cell(3, 4 + i).Value = fields[i];
        }
        template.SaveAs(Path.Combine(folder, "Template", "example.xlsx"));
    }

    private static void AddVehicle(Flottenmanager001Context tenantDb, int pkwnr, string plate, int brand, int model, int bodyType, int pool, int seats, int km)
    {
        tenantDb.Fuhrparks.Add(new Fuhrpark { Pkwnr = pkwnr, Knummer = plate, Fahrzeugpool = pool, IdStandort = 1, Sitzplaetze = seats, AktKm = km, Erstzulassung = DateTime.Today.AddYears(-2) });
        tenantDb.Kfzs.Add(new Kfz { Pkwnr = pkwnr, IdMarken = brand, IdModelle = model, IdBauarten = bodyType });
    }
}
