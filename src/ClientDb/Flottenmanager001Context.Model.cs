/*
 * Describes one tenant database to EF Core. The DbSets name the tables the code queries.
 * OnModelCreating sets the primary keys of thirteen entities and three foreign keys, then passes
 * the builder on to OnModelCreatingPartial. The context holds no connection string, so the options
 * its caller builds decide which database it reaches.
 */
using Microsoft.EntityFrameworkCore;

namespace ClientDb;

/// <summary>
/// The tenant database (one per tenant, Flottenmanager001, 002, ...). The keys EF cannot find by
/// convention and the foreign keys it would otherwise miss are set here; the relationships are in
/// OnModelCreatingPartial.
/// </summary>
public partial class Flottenmanager001Context : DbContext
{
    /// <summary>
    /// The options carry the provider and connection, so one context class serves every tenant
    /// database its caller points it at.
    /// </summary>
    public Flottenmanager001Context(DbContextOptions<Flottenmanager001Context> options)
        : base(options)
    {
    }

    /// <summary>
    /// A DbSet puts its entity into the model. FuhrparkVignette and CioVehicle have no DbSet here,
    /// yet they join the model through the Entity calls in OnModelCreating.
    /// </summary>
    public virtual DbSet<Adressen> Adressens { get; set; }

    public virtual DbSet<Bauarten> Bauartens { get; set; }

    public virtual DbSet<Belege> Beleges { get; set; }

    public virtual DbSet<EmailVorlagen> EmailVorlagens { get; set; }

    public virtual DbSet<Email> Emails { get; set; }

    public virtual DbSet<Fachbereich> Fachbereiches { get; set; }

    public virtual DbSet<Fahrdienstauftrag> Fahrdienstauftrags { get; set; }

    public virtual DbSet<FahrerFahrzeugPool> FahrerFahrzeugPools { get; set; }

    public virtual DbSet<FahrerRef> FahrerRefs { get; set; }

    public virtual DbSet<FahrerUrlaub> FahrerUrlaubs { get; set; }

    public virtual DbSet<FahrerWeiterbildung> FahrerWeiterbildungs { get; set; }

    public virtual DbSet<Fahrerlaubni> Fahrerlaubnis { get; set; }

    public virtual DbSet<Fahrer> Fahrers { get; set; }

    public virtual DbSet<FdaForm> FdaForms { get; set; }

    public virtual DbSet<FdaOptionTexte> FdaOptionTextes { get; set; }

    public virtual DbSet<FdaOptionen> FdaOptionens { get; set; }

    public virtual DbSet<Feiertage> Feiertages { get; set; }

    public virtual DbSet<FsFleetControl> FsFleetControls { get; set; }

    public virtual DbSet<Fuhrpark> Fuhrparks { get; set; }

    public virtual DbSet<HisVersicherung> HisVersicherungs { get; set; }

    public virtual DbSet<Kalender> Kalenders { get; set; }

    public virtual DbSet<Kfz> Kfzs { get; set; }

    public virtual DbSet<Konfiguration> Konfigurations { get; set; }

    public virtual DbSet<Konto> Kontos { get; set; }

    public virtual DbSet<Kostenarten> Kostenartens { get; set; }

    public virtual DbSet<Kostenstellen> Kostenstellens { get; set; }

    public virtual DbSet<Leasing> Leasings { get; set; }

    public virtual DbSet<Marken> Markens { get; set; }

    public virtual DbSet<Modelle> Modelles { get; set; }

    public virtual DbSet<Mwst> Mwsts { get; set; }

    public virtual DbSet<Pool> Pools { get; set; }

    public virtual DbSet<Reisezwecke> Reisezweckes { get; set; }

    public virtual DbSet<Schaeden> Schaedens { get; set; }

    public virtual DbSet<Sf> Sfs { get; set; }

    public virtual DbSet<Standort> Standorts { get; set; }

    public virtual DbSet<Startorte> Startortes { get; set; }

    public virtual DbSet<Strafmandate> Strafmandates { get; set; }

    public virtual DbSet<StromMix> StromMixes { get; set; }

    public virtual DbSet<Treibstoffe> Treibstoffes { get; set; }

    public virtual DbSet<Vergkatalog> Vergkatalogs { get; set; }

    public virtual DbSet<Versicherung> Versicherungs { get; set; }

    public virtual DbSet<Versicherungsart> Versicherungsarts { get; set; }

    public virtual DbSet<Warensorte> Warensortes { get; set; }

    public virtual DbSet<WebResCountry> WebResCountries { get; set; }

    public virtual DbSet<Webresdef> Webresdefs { get; set; }

    public virtual DbSet<Weiterbildung> Weiterbildungs { get; set; }

    public virtual DbSet<Zahlungen> Zahlungens { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // EF's key convention only finds a property named Id or the type name plus Id. Without
        // these calls, building the model fails for any entity whose key is named Count, because
        // it has no key.
        modelBuilder.Entity<Bauarten>().HasKey(x => x.Count);
        modelBuilder.Entity<FahrerUrlaub>().HasKey(x => x.Count);
        modelBuilder.Entity<Konto>().HasKey(x => x.Count);
        modelBuilder.Entity<Kostenarten>().HasKey(x => x.Count);
        modelBuilder.Entity<Treibstoffe>().HasKey(x => x.Count);
        modelBuilder.Entity<Versicherungsart>().HasKey(x => x.Count);
        modelBuilder.Entity<Zahlungen>().HasKey(x => x.Count);
        // The remaining single-column keys have their own names: Zaehler, Pkwnr, EventId and Key.
        modelBuilder.Entity<Belege>().HasKey(x => x.Zaehler);
        modelBuilder.Entity<Fuhrpark>().HasKey(x => x.Pkwnr);
        modelBuilder.Entity<Kfz>().HasKey(x => x.Pkwnr);
        modelBuilder.Entity<Kalender>().HasKey(x => x.EventId);
        modelBuilder.Entity<Konfiguration>().HasKey(x => x.Key);
        // A composite key, so the same FahrerId with the same FahrzeugPoolId can be stored only
        // once. The order of the anonymous type's members sets the key's column order.
        modelBuilder.Entity<FahrerFahrzeugPool>().HasKey(x => new { x.FahrerId, x.FahrzeugPoolId });

        // PkwNr doesn't match EF's foreign-key naming convention. Without HasForeignKey, EF would
        // add a shadow key column and leave PkwNr unused. Naming FuhrparkVignettes in WithMany
        // also makes both navigations one relationship.
        modelBuilder.Entity<FuhrparkVignette>()
        .HasOne(x => x.PkwNrNavigation)
        .WithMany(x => x.FuhrparkVignettes)
        .HasForeignKey(x => x.PkwNr);

        // This is the same setup for CioVehicle: PkwNr is the key column behind PkwNrNavigation
        // and the CioVehicles collection.
        modelBuilder.Entity<CioVehicle>()
        .HasOne(x => x.PkwNrNavigation)
        .WithMany(x => x.CioVehicles)
        .HasForeignKey(x => x.PkwNr);

        // WithMany() with no argument means the related entity has no collection back to Schaeden.
        // Only Schaeden can navigate this relationship, through IdMelder.
        modelBuilder.Entity<Schaeden>()
        .HasOne(x => x.IdMelderNavigation)
        .WithMany()
        .HasForeignKey(x => x.IdMelder);

        // This runs last, so configuration in the partial part can override what is set above. If
        // no part implements the partial method, the C# language drops the call.
        OnModelCreatingPartial(modelBuilder);
    }

    partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
}
