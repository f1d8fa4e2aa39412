/*
 * Static helpers that add rows to a tenant context and save them at once. Where a test changes the
 * entity further, the helper returns it. DriversAndVehicles lays the base data that other tests
 * refer to by fixed ids. Settings stores WebResSettings as JSON under one configuration key.
 * Reservation and Template each add a single row with fixed defaults.
 */
using ClientDb;
using FmWeb.Blazor.Models.WebRes;
using Newtonsoft.Json;

namespace FmWeb.Tests;

/// <summary>Small data sets the tests build on.</summary>
public static class Seed
{
    public static readonly DateTime Tomorrow = DateTime.Today.AddDays(1);

    /// <summary>Max (driver, pool 2 right), Erika (WebRes manager), vehicles 101 and 102 in pool 1, 103 in pool 2.</summary>
    public static void DriversAndVehicles(Flottenmanager001Context db)
    {
        // Each driver's Kennwort is the lower-case first name, which the tests pass when signing
        // in.
        db.Fahrers.AddRange(
            new Fahrer { Id = 1, Vorname = "Max", Name = "Muster", Kennwort = "max", Email = "max@example.org", IdStandort = 1 },
            new Fahrer { Id = 2, Vorname = "Erika", Name = "Chefin", Kennwort = "erika", Email = "erika@example.org", ResManager = true, IdStandort = 1 });
        db.Standorts.Add(new Standort { Id = 1, Bezeichnung = "Zentrale" });
        db.Pools.AddRange(new Pool { Id = 1, Bezeichnung = "WebRes" }, new Pool { Id = 2, Bezeichnung = "Zentrale" });
        // The brand, model and body type all take Count 1, which is the id the Kfz rows use.
        db.Markens.Add(new Marken { Count = 1, Bezeichnung = "VW" });
        db.Modelles.Add(new Modelle { Count = 1, Bezeichnung = "Golf" });
        db.Bauartens.Add(new Bauarten { Count = 1, Bezeichnung = "Kombi" });
        db.FahrerFahrzeugPools.Add(new FahrerFahrzeugPool { FahrerId = 1, FahrzeugPoolId = 2 });
        foreach (var (pkwnr, pool) in new[] { (101, 1), (102, 1), (103, 2) })
        {
            // The plate is HH- followed by the vehicle number. Every vehicle gets 5 seats and
            // location 1.
            db.Fuhrparks.Add(new Fuhrpark { Pkwnr = pkwnr, Knummer = $"HH-{pkwnr}", Fahrzeugpool = pool, Sitzplaetze = 5, AktKm = 1000, IdStandort = 1 });
            db.Kfzs.Add(new Kfz { Pkwnr = pkwnr, IdMarken = 1, IdModelle = 1, IdBauarten = 1 });
        }
        db.WebResCountries.Add(new WebResCountry { Id = 1, Name = "Deutschland", Code = "DE" });
        db.Kostenstellens.Add(new Kostenstellen { Id = 1, Bezeichnung = "100 Vertrieb" });
        db.SaveChanges();
    }

    public static WebResSettings Settings(Flottenmanager001Context db, Action<WebResSettings> change = null)
    {
        // The defaults are pool 1, ride appending on, 90 days ahead, 30 days back and utilisation
        // shown. change runs before serialisation, so its edits are stored.
        var settings = new WebResSettings { PoolId = 1, CanAppendAppointment = true, CanReserveForFutureInDays = 90, ShowReservationFromPastInDays = 30, ShowVehicleUtilisation = true };
        change?.Invoke(settings);
        // Each call adds a new row. SettingsTests relies on a single row remaining after the page
        // saves.
        db.Konfigurations.Add(new Konfiguration { Key = "WebResSettings", Value = JsonConvert.SerializeObject(settings), Geaendert = DateTime.Now });
        db.SaveChanges();
        return settings;
    }

    public static Kalender Reservation(Flottenmanager001Context db, int id, int driver, int? vehicle, int state, DateTime start, string subject = "Fahrt")
    {
        // The reservation is booked by the same driver and lasts four hours, to Berlin. The
        // vehicle may be null for a request without a vehicle.
        var reservation = new Kalender { EventId = id, IdFahrer = driver, ResDurch = driver, IdFuhrpark = vehicle, ResStatus = state, StartDateTime = start, EndDateTime = start.AddHours(4), Subject = subject, Location = "Berlin", Country = "Deutschland", CountPassenger = 0 };
        db.Kalenders.Add(reservation);
        db.SaveChanges();
        return reservation;
    }

    public static EmailVorlagen Template(Flottenmanager001Context db, int id, string body)
    {
        // Every template gets area 10 and the subject Vorlage followed by its id.
        var template = new EmailVorlagen { Id = id, Bereich = 10, Betreff = $"Vorlage {id}", Bodytext = body };
        db.EmailVorlagens.Add(template);
        db.SaveChanges();
        return template;
    }
}
