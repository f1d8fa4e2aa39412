// Stand-in for the existing databases (SQL Server here is SQLite, see the README): creates the
// system database and one database per tenant with the project's own contexts and fills them with
// a small demo data set. Usage: dotnet run --project stubs/DbSeed [-- <data folder>]
using ClientDb;
using Microsoft.EntityFrameworkCore;
using SystemDb;

var folder = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
Directory.CreateDirectory(folder);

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
        tenantDb.SaveChanges();
    }
}
