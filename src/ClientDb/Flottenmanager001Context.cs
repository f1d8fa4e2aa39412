/*
 * Builds the Entity Framework Core model for the fleet context through the fluent API, setting one
 * key and the foreign-key relationships between the entity classes. Every call adds to the model
 * that the passed ModelBuilder is building. Some dependents reuse one foreign-key column for
 * several navigations, so a single value links a row to more than one principal entity. For
 * example, IdFuhrpark links a Kalender row to both a Kfz and a Fuhrpark.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace ClientDb;

public partial class Flottenmanager001Context : DbContext
{
    partial void OnModelCreatingPartial(ModelBuilder modelBuilder)
    {
        // Marken uses its Count property as the primary key, so Count values must be unique, and
        // Kfz.IdMarken refers to them.
        modelBuilder.Entity<Marken>()
        .HasKey(x=>x.Count);

        // WithMany() with no argument leaves Standort without a collection back to Fuhrpark, so
        // this link can only be followed from the Fuhrpark side.
        modelBuilder.Entity<Fuhrpark>()
        .HasOne(x => x.Standort)
        .WithMany()
        .HasForeignKey(fuhrpark => fuhrpark.IdStandort);  

        modelBuilder.Entity<Kfz>()
        .HasOne(kfz => kfz.Marken)
        .WithMany()
        .HasForeignKey(kfz => kfz.IdMarken);

        modelBuilder.Entity<Kfz>()
        .HasOne(kfz => kfz.Modelle)
        .WithMany()
        .HasForeignKey(kfz => kfz.IdModelle);

        modelBuilder.Entity<Kfz>()
        .HasOne(kfz => kfz.Bauarten)
        .WithMany()
        .HasForeignKey(kfz => kfz.IdBauarten);

        // This is a one-to-one link with Kfz as the dependent. Kfz.Pkwnr holds its Fuhrpark's key,
        // and at most one Kfz can refer to each Fuhrpark.
        modelBuilder.Entity<Kfz>()
        .HasOne(kfz=> kfz.Fuhrpark)
        .WithOne(fuhrpark => fuhrpark.Kfz)
        .HasForeignKey<Kfz>(x => x.Pkwnr);

        modelBuilder.Entity<Kfz>()
        .HasMany(x => x.KfzInfo)
        .WithOne(x => x.Kfz)
        .HasForeignKey(x => x.IdKfz);

        // Leasing rows reach their Kfz through IdFuhrpark, not through a column named after Kfz.
        modelBuilder.Entity<Kfz>()
        .HasMany(kfz => kfz.Leasing)
        .WithOne(x => x.Kfz)
        .HasForeignKey(x => x.IdFuhrpark);

         // The same Kalender.Kfz navigation is set up again below, there paired with Kfz.Termine,
         // so both calls must keep IdFuhrpark as the foreign key.
         modelBuilder.Entity<Kalender>()
        .HasOne(kalender => kalender.Kfz)
        .WithMany()
        .HasForeignKey(kalender => kalender.IdFuhrpark);

         // IdFuhrpark also backs Kalender.Fuhrpark, so a single value has to match both a Kfz key
         // and a Fuhrpark key.
         modelBuilder.Entity<Kalender>()
        .HasOne(kalender => kalender.Fuhrpark)
        .WithMany()
        .HasForeignKey(kalender => kalender.IdFuhrpark);

        // ResDurch and ResAntwortDurch are separate foreign keys, giving each calendar entry one
        // reference for who reserved and one for who answered.
        modelBuilder.Entity<Kalender>()
        .HasOne(kalender => kalender.ReserviertVon)
        .WithMany()
        .HasForeignKey(kalender => kalender.ResDurch);

        modelBuilder.Entity<Kalender>()
        .HasOne(kalender => kalender.AntwortDurch)
        .WithMany()
        .HasForeignKey(kalender => kalender.ResAntwortDurch);

        modelBuilder.Entity<Kalender>()
        .HasOne(kalender => kalender.Fahrer)
        .WithMany()
        .HasForeignKey(kalender => kalender.IdFahrer);

        modelBuilder.Entity<Kalender>()
        .HasOne(kalender => kalender.Kostenstelle)
        .WithMany()
        .HasForeignKey(kalender => kalender.IdKostenstellen);

        modelBuilder.Entity<Kalender>()
        .HasOne(kd => kd.Kfz)
        .WithMany(kfz => kfz.Termine)
        .HasForeignKey(kalender => kalender.IdFuhrpark);

        modelBuilder.Entity<Fahrer>()
        .HasOne(x => x.Standort)
        .WithMany(x => x.Fahrers)
        .HasForeignKey(x => x.IdStandort);

        modelBuilder.Entity<FahrerUrlaub>()
        .HasOne(x => x.Fahrer)
        .WithMany(x => x.Urlaubs)
        .HasForeignKey(x => x.IdFahrer);

        modelBuilder.Entity<FahrerRef>()
        .HasOne(x => x.Fahrer)
        .WithMany(x => x.FahrerRefs)
        .HasForeignKey(x => x.IdFahrer);

        // The foreign key from Email to Fahrer is the property named User.
        modelBuilder.Entity<Email>()
        .HasOne(x => x.Fahrer)
        .WithMany(x => x.Emails)
        .HasForeignKey(x => x.User);

         // This is the same Fahrer to FahrerRefs relationship declared above from the FahrerRef
         // side, and both declarations must name IdFahrer.
         modelBuilder.Entity<Fahrer>()
        .HasMany(x => x.FahrerRefs)
        .WithOne(x => x.Fahrer)
        .HasForeignKey(x => x.IdFahrer);

        // Together with IdFahrer, IdFahrerlaubnis makes FahrerRef the link between a Fahrer and a
        // Fahrerlaubni.
        modelBuilder.Entity<Fahrerlaubni>()
        .HasMany(x => x.FahrerRefs)
        .WithOne(x => x.Fahrerlaubni)
        .HasForeignKey(x => x.IdFahrerlaubnis);
        
        modelBuilder.Entity<Schaeden>()
        .HasOne(x => x.Fahrer)
        .WithMany(x => x.Schaedens)
        .HasForeignKey(x => x.IdFahrer);

        // As in Kalender, Schaeden.IdFuhrpark serves both the Kfz and the Fuhrpark navigation.
        modelBuilder.Entity<Schaeden>()
        .HasOne(x => x.Kfz)
        .WithMany(x => x.Schaedens)
        .HasForeignKey(x => x.IdFuhrpark);

        modelBuilder.Entity<Schaeden>()
        .HasOne(x => x.Fuhrpark)
        .WithMany(x => x.Schaedens)
        .HasForeignKey(x => x.IdFuhrpark);

        modelBuilder.Entity<FahrerWeiterbildung>()
        .HasOne(x=> x.Weiterbildung)
        .WithMany(x=> x.FahrerWeiterbildungs)
        .HasForeignKey(x=>x.IdWeiterbildung);

       modelBuilder.Entity<Strafmandate>()
       .HasOne(x => x.Fuhrpark)
       .WithMany(x => x.Strafmandates)
       .HasForeignKey(x => x.IdFuhrpark);

        modelBuilder.Entity<Strafmandate>()
        .HasOne(x => x.Vergkatalog)
        .WithMany(x => x.Strafmandates)
        .HasForeignKey(x => x.IdVergkatalog);

        // IdAdresse ties each Strafmandate to an address, and that address lists its
        // Strafmandates.
        modelBuilder.Entity<Strafmandate>()
        .HasOne(x => x.Adressen)
        .WithMany(x => x.Strafmandates)
        .HasForeignKey(x => x.IdAdresse);

        modelBuilder.Entity<HisVersicherung>()
        .HasOne(x => x.Versicherungsadresse)
        .WithMany(x => x.HistorieVersicherungen)
        .HasForeignKey(x => x.IdAdressenVersich);

        // Fahrzeugpool is the foreign key to the Pool that groups Fuhrpark rows. After this,
        // Belege attach to a Fuhrpark through Pkwnr, the same column name that Kfz uses for its
        // one-to-one link.
        modelBuilder.Entity<Fuhrpark>()
        .HasOne(x => x.Pool)
        .WithMany(x => x.Fuhrparks)
        .HasForeignKey(x => x.Fahrzeugpool);

        // Belege entityes
        modelBuilder.Entity<Fuhrpark>()
            .HasMany(x => x.Belege)
            .WithOne(x => x.Fuhrpark)
            .HasForeignKey(x => x.Pkwnr);
            
    }
}
