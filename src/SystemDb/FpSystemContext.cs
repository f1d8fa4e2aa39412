/*
 * Maps the system database's tables to Entity Framework Core entities on SQL Server. Each DbSet
 * exposes one table, and OnModelCreating sets each entity's table, key, column names, SQL types,
 * lengths and indexes. For the Tdi entities it also sets the foreign keys that chain definition
 * files to sessions, sessions to Belege and Belege to Entscheidungen. By default EF Core builds
 * this model once per context type and caches it, so a change here affects every instance.
 * Constraint and index names only matter when EF creates or migrates the schema; queries rely on
 * table names, column names and types.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace SystemDb;

/// <summary>
/// An instance tracks every entity it loads or adds through its DbSets until SaveChanges writes the
/// changes in one batch. Like any DbContext, an instance must not be used from several threads at
/// once.
/// </summary>
public class FpSystemContext : DbContext
{
    /// <summary>
    /// Passes no options to the base class, so DbContext relies on OnConfiguring to choose a
    /// provider. If none is configured, the first query or SaveChanges throws.
    /// </summary>
    public FpSystemContext()
    {
    }

    /// <summary>
    /// The typed DbContextOptions&lt;FpSystemContext&gt; lets a dependency-injection container
    /// register options for this context type alone. This is the constructor
    /// AddDbContext&lt;FpSystemContext&gt; resolves.
    /// </summary>
    public FpSystemContext(DbContextOptions<FpSystemContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// Every DbSet here is virtual with a public setter. DbContext assigns these properties itself
    /// during construction, so they are not null once a context exists.
    /// </summary>
    public virtual DbSet<Benutzer> Benutzers { get; set; }

    public virtual DbSet<BenutzerPool> BenutzerPools { get; set; }

    public virtual DbSet<BenutzerStandorte> BenutzerStandortes { get; set; }

    public virtual DbSet<BezBenMan> BezBenMen { get; set; }

    public virtual DbSet<Dsmfpsystem> Dsmfpsystems { get; set; }

    public virtual DbSet<FahrzeugLookup> FahrzeugLookups { get; set; }

    public virtual DbSet<FmTranslation> FmTranslations { get; set; }

    public virtual DbSet<FsKlassen> FsKlassens { get; set; }

    public virtual DbSet<Gruppen> Gruppens { get; set; }

    public virtual DbSet<Gruppenrichtlinie> Gruppenrichtlinies { get; set; }

    public virtual DbSet<ImportBeleg> ImportBelegs { get; set; }

    public virtual DbSet<ImportConfig> ImportConfigs { get; set; }

    public virtual DbSet<ImportDefinition> ImportDefinitions { get; set; }

    public virtual DbSet<ImportEntscheidung> ImportEntscheidungs { get; set; }

    public virtual DbSet<ImportSession> ImportSessions { get; set; }

    public virtual DbSet<ImportWarenCode> ImportWarenCodes { get; set; }

    public virtual DbSet<Konfiguration> Konfigurations { get; set; }

    public virtual DbSet<KonfigurationUser> KonfigurationUsers { get; set; }

    public virtual DbSet<Konvertierungen> Konvertierungens { get; set; }

    public virtual DbSet<Laender> Laenders { get; set; }

    public virtual DbSet<Lizenzen> Lizenzens { get; set; }

    public virtual DbSet<Mandanten> Mandantens { get; set; }

    public virtual DbSet<Meldung> Meldungs { get; set; }

    /// <summary>
    /// MySysFp is configured as keyless below, so this set can be queried but its rows cannot be
    /// tracked, updated or deleted through SaveChanges.
    /// </summary>
    public virtual DbSet<MySysFp> MySysFps { get; set; }

    public virtual DbSet<Registriertelizenzen> Registriertelizenzens { get; set; }

    public virtual DbSet<Registrierung> Registrierungs { get; set; }

    /// <summary>
    /// SchemaMigration gets no ToTable call, so EF names its table after this property,
    /// SchemaMigrations. Renaming the property would point the entity at a different table.
    /// </summary>
    public virtual DbSet<SchemaMigration> SchemaMigrations { get; set; }

    public virtual DbSet<Service> Services { get; set; }

    public virtual DbSet<SqlDirect> SqlDirects { get; set; }

    /// <summary>
    /// TaskLog also has no ToTable call, so its table name, TaskLogs, comes from this property
    /// name.
    /// </summary>
    public virtual DbSet<TaskLog> TaskLogs { get; set; }

    public virtual DbSet<TdiBeleg> TdiBelegs { get; set; }

    public virtual DbSet<TdiDefinitionDatei> TdiDefinitionDateis { get; set; }

    public virtual DbSet<TdiEntscheidung> TdiEntscheidungs { get; set; }

    public virtual DbSet<TdiSession> TdiSessions { get; set; }

    public virtual DbSet<Translation> Translations { get; set; }

    /// <summary>
    /// Each modelBuilder.Entity block configures one entity on its own, so the blocks can be
    /// reordered freely. Settings not given here, such as keys for entities without HasKey, come
    /// from EF's conventions.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Sets the database default collation, which is case-insensitive and accent-sensitive. It
        // is applied only when EF creates the database. Under it the server treats string keys
        // such as "abc" and "ABC" as equal, while EF's change tracker compares key strings
        // ordinally and treats them as different.
        modelBuilder.UseCollation("Latin1_General_CI_AS");

        modelBuilder.Entity<Benutzer>(entity =>
        {
            // Kartnr has no ValueGeneratedNever, so EF's convention applies: if it is an integer,
            // EF expects the database to generate it on insert and leaves it out of the INSERT
            // statement.
            entity.HasKey(e => e.Kartnr).HasName("Benutzer$PrimaryKey");

            entity.ToTable("Benutzer");

            entity.Property(e => e.Kartnr).HasColumnName("KARTNR");
            entity.Property(e => e.Angelegt)
                .HasColumnType("datetime")
                .HasColumnName("ANGELEGT");
            // C# forbids a member with the same name as its enclosing type, so the property is
            // called Benutzer1 and mapped back to the Benutzer column here.
            entity.Property(e => e.Benutzer1)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("Benutzer");
            entity.Property(e => e.BerichteEmail).HasColumnName("BERICHTE_EMAIL");
            // A string with IsUnicode(false) and no maximum length maps to varchar(max) on SQL
            // Server. Characters outside the collation's code page cannot be stored exactly.
            entity.Property(e => e.Beschreibung).IsUnicode(false);
            entity.Property(e => e.CcemailAdresse)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CCEMAIL_ADRESSE");
            // When the property holds its CLR default, EF leaves it out of the INSERT and the
            // database default false is stored. With a default of false, an unset flag and an
            // explicit false give the same row; the same holds for the three CIO flags below.
            entity.Property(e => e.CioDarfFreigeben)
                .HasDefaultValue(false)
                .HasColumnName("CIO_darfFreigeben");
            entity.Property(e => e.CioIsAdmin)
                .HasDefaultValue(false)
                .HasColumnName("CIO_IsAdmin");
            entity.Property(e => e.CioIsDispo)
                .HasDefaultValue(false)
                .HasColumnName("CIO_isDispo");
            entity.Property(e => e.CioIsGse)
                .HasDefaultValue(false)
                .HasColumnName("CIO_isGse");
            entity.Property(e => e.EmailAdresse)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("EMAIL_ADRESSE");
            entity.Property(e => e.Fpmaskenurlesen).HasColumnName("FPMASKENURLESEN");
            entity.Property(e => e.Geaendert)
                .HasColumnType("datetime")
                .HasColumnName("GEAENDERT");
            entity.Property(e => e.Gesperrt).HasColumnName("GESPERRT");
            entity.Property(e => e.Hinweise).HasColumnName("HINWEISE");
            entity.Property(e => e.Kennwort)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("KENNWORT");
            entity.Property(e => e.KennwortAendern).HasColumnName("Kennwort_aendern");
            entity.Property(e => e.KennwortZuletztGeaendert)
                .HasColumnType("datetime")
                .HasColumnName("KENNWORT_ZULETZT_GEAENDERT");
            entity.Property(e => e.KeyStandort).HasColumnName("KEY_STANDORT");
            entity.Property(e => e.Leiter).HasColumnName("LEITER");
            entity.Property(e => e.Level).HasColumnName("LEVEL");
            entity.Property(e => e.Log)
                .IsUnicode(false)
                .HasColumnName("LOG");
            // The column name contains an umlaut. EF quotes identifiers in brackets, so the name
            // needs no other handling, but it must match the table exactly, including the Ä.
            entity.Property(e => e.MailEmpfänger).HasColumnName("MAIL_EMPFÄNGER");
            entity.Property(e => e.Mandant).HasColumnName("MANDANT");
            entity.Property(e => e.SperreBelegLoeschen).HasColumnName("SPERRE_BELEG_LOESCHEN");
            entity.Property(e => e.SperreDispo).HasColumnName("SPERRE_DISPO");
            entity.Property(e => e.SperreSuchenAlle).HasColumnName("SPERRE_SUCHEN_ALLE");
            entity.Property(e => e.SperreSuchenFilter).HasColumnName("SPERRE_SUCHEN_FILTER");
            entity.Property(e => e.Sprache).HasColumnName("SPRACHE");
            // IsFixedLength with length 20 makes this an nchar(20) column. SQL Server pads shorter
            // values with spaces, so a 4-character value reads back followed by 16 spaces, and
            // comparisons in code need trimming.
            entity.Property(e => e.Telefon)
                .HasMaxLength(20)
                .IsFixedLength()
                .HasColumnName("TELEFON");
        });

        modelBuilder.Entity<BenutzerPool>(entity =>
        {
            // This table is keyed by its COUNT column. The numeric-key convention applies to it as
            // it does to Kartnr, so if COUNT is an integer the database generates it.
            entity.HasKey(e => e.Count).HasName("PK__BENUTZER__CF295A5973902FF8");

            entity.ToTable("BENUTZER_POOLS");

            entity.Property(e => e.Count).HasColumnName("COUNT");
            entity.Property(e => e.IdBenutzer).HasColumnName("ID_BENUTZER");
            entity.Property(e => e.IdMandant).HasColumnName("ID_MANDANT");
            entity.Property(e => e.IdPool).HasColumnName("ID_POOL");
            entity.Property(e => e.Readonly).HasColumnName("READONLY");
            entity.Property(e => e.ZugewiesenAm)
                .HasColumnType("datetime")
                .HasColumnName("ZUGEWIESEN_AM");
            entity.Property(e => e.ZugewiesenDurch).HasColumnName("ZUGEWIESEN_DURCH");
        });

        // BenutzerStandorte has the same column layout as BenutzerPool, with ID_STANDORT in place
        // of ID_POOL. Changes to one mapping usually need mirroring in the other.
        modelBuilder.Entity<BenutzerStandorte>(entity =>
        {
            entity.HasKey(e => e.Count).HasName("PK__BENUTZER__CF295A5912840379");

            entity.ToTable("BENUTZER_STANDORTE");

            entity.Property(e => e.Count).HasColumnName("COUNT");
            entity.Property(e => e.IdBenutzer).HasColumnName("ID_BENUTZER");
            entity.Property(e => e.IdMandant).HasColumnName("ID_MANDANT");
            entity.Property(e => e.IdStandort).HasColumnName("ID_STANDORT");
            entity.Property(e => e.Readonly).HasColumnName("READONLY");
            entity.Property(e => e.ZugewiesenAm)
                .HasColumnType("datetime")
                .HasColumnName("ZUGEWIESEN_AM");
            entity.Property(e => e.ZugewiesenDurch).HasColumnName("ZUGEWIESEN_DURCH");
        });

        modelBuilder.Entity<BezBenMan>(entity =>
        {
            // The composite key allows at most one row per pair of KeyBenutzer and KeyMandant.
            // Find on this set must receive both values in that order: benutzer first, then
            // mandant.
            entity.HasKey(e => new { e.KeyBenutzer, e.KeyMandant }).HasName("BEZ_BEN_MAN$PrimaryKey");

            entity.ToTable("BEZ_BEN_MAN");

            entity.Property(e => e.KeyBenutzer).HasColumnName("KEY_BENUTZER");
            entity.Property(e => e.KeyMandant).HasColumnName("KEY_MANDANT");
            entity.Property(e => e.LastLogin)
                .HasColumnType("datetime")
                .HasColumnName("LAST_LOGIN");
            entity.Property(e => e.ManFuhrparkleiter).HasColumnName("MAN_FUHRPARKLEITER");
        });

        modelBuilder.Entity<Dsmfpsystem>(entity =>
        {
            // IsClustered(false) creates the primary key as a nonclustered index, which matters
            // only when EF generates the schema.
            entity.HasKey(e => e.Id).HasName("PK__DSMFPSYS__3214EC266501FCD8").IsClustered(false);

            entity.ToTable("DSMFPSYSTEM");

            entity.Property(e => e.Id).HasColumnName("ID");
            // Only the column name differs from the property name; ReleaseId maps to the ReleaseID
            // column.
            entity.Property(e => e.ReleaseId).HasColumnName("ReleaseID");
        });

        modelBuilder.Entity<FahrzeugLookup>(entity =>
        {
            entity.ToTable("FahrzeugLookup");

            // FahrzeugLookup has no HasKey call, so Id is the key by convention.
            // ValueGeneratedNever means the caller must set a distinct ID before Add; two new rows
            // with the same value collide in the change tracker.
            entity.Property(e => e.Id)
                .ValueGeneratedNever()
                .HasColumnName("ID");
            // These string columns are nvarchar(200). EF does not check HasMaxLength before
            // saving, so a 201-character value fails in SQL Server with a truncation error during
            // SaveChanges.
            entity.Property(e => e.Antriebsachse).HasMaxLength(200);
            entity.Property(e => e.EgNummer).HasMaxLength(200);
            entity.Property(e => e.FahrzeugId).HasColumnName("FahrzeugID");
            entity.Property(e => e.Form).HasMaxLength(200);
            entity.Property(e => e.HerstellerName).HasMaxLength(200);
            entity.Property(e => e.Hsn)
                .HasMaxLength(200)
                .HasColumnName("HSN");
            entity.Property(e => e.ModellName).HasMaxLength(200);
            entity.Property(e => e.Motor).HasMaxLength(200);
            entity.Property(e => e.Motorcode).HasMaxLength(200);
            entity.Property(e => e.Name).HasMaxLength(200);
            entity.Property(e => e.Treibstoff).HasMaxLength(200);
            entity.Property(e => e.Tsn)
                .HasMaxLength(200)
                .HasColumnName("TSN");
            entity.Property(e => e.Typ).HasMaxLength(200);
            entity.Property(e => e.Vsn)
                .HasMaxLength(200)
                .HasColumnName("VSN");
        });

        modelBuilder.Entity<FmTranslation>(entity =>
        {
            // FM_TRANSLATION is keyed by its COUNT column. The text columns below stay Unicode
            // (nvarchar), unlike most of the varchar columns in the older tables.
            entity.HasKey(e => e.Count).HasName("PK__FM_TRANS__CF295A5936A0B4AE");

            entity.ToTable("FM_TRANSLATION");

            entity.Property(e => e.Count).HasColumnName("COUNT");
            entity.Property(e => e.App).HasColumnName("APP");
            entity.Property(e => e.De)
                .HasMaxLength(250)
                .HasColumnName("DE");
            entity.Property(e => e.Feld)
                .HasMaxLength(30)
                .HasColumnName("FELD");
            entity.Property(e => e.Form)
                .HasMaxLength(50)
                .HasColumnName("FORM");
            entity.Property(e => e.Fr)
                .HasMaxLength(250)
                .HasColumnName("FR");
            entity.Property(e => e.Gb)
                .HasMaxLength(250)
                .HasColumnName("GB");
            // IDX holds at most 5 characters; a longer value is rejected by the database at save
            // time.
            entity.Property(e => e.Idx)
                .HasMaxLength(5)
                .HasColumnName("IDX");
            entity.Property(e => e.Sekt)
                .HasMaxLength(30)
                .HasColumnName("SEKT");
            entity.Property(e => e.Sp)
                .HasMaxLength(250)
                .HasColumnName("SP");
        });

        modelBuilder.Entity<FsKlassen>(entity =>
        {
            // FsKlassen has a plain ID key. Text columns without a maximum length, such as the
            // BESCHREIBUNG and HINWEIS columns, map to nvarchar(max).
            entity.HasKey(e => e.Id).HasName("PK__FS_KLASS__3214EC2713E84752");

            entity.ToTable("FS_KLASSEN");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.AngelegtAm)
                .HasColumnType("datetime")
                .HasColumnName("ANGELEGT_AM");
            entity.Property(e => e.AngelegtDurch).HasColumnName("ANGELEGT_DURCH");
            entity.Property(e => e.BeschreibungDe).HasColumnName("BESCHREIBUNG_DE");
            entity.Property(e => e.BeschreibungGb).HasColumnName("BESCHREIBUNG_GB");
            // FSK is limited to 5 characters. A longer value reaches the server and fails there,
            // not in EF.
            entity.Property(e => e.Fsk)
                .HasMaxLength(5)
                .HasColumnName("FSK");
            entity.Property(e => e.GeaendertAm)
                .HasColumnType("datetime")
                .HasColumnName("GEAENDERT_AM");
            entity.Property(e => e.GeaendertDurch).HasColumnName("GEAENDERT_DURCH");
            entity.Property(e => e.HinweisDe).HasColumnName("HINWEIS_DE");
            entity.Property(e => e.HinweisGb).HasColumnName("HINWEIS_GB");
            entity.Property(e => e.Icon).HasColumnName("ICON");
            entity.Property(e => e.IdLand).HasColumnName("ID_LAND");
            entity.Property(e => e.Mindesalter).HasColumnName("MINDESALTER");
        });

        modelBuilder.Entity<Gruppen>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("GRUPPEN$PrimaryKey");

            entity.ToTable("GRUPPEN");

            // This index is on the same column as the primary key and is not unique. It exists to
            // match the schema EF creates or compares against.
            entity.HasIndex(e => e.Id, "GRUPPEN$ID");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Angelegt)
                .HasColumnType("datetime")
                .HasColumnName("ANGELEGT");
            entity.Property(e => e.Hinweis)
                .IsUnicode(false)
                .HasColumnName("HINWEIS");
            entity.Property(e => e.LevelGruppe)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("LEVEL_GRUPPE");
        });

        modelBuilder.Entity<Gruppenrichtlinie>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("GRUPPENRICHTLINIE$PrimaryKey");

            entity.ToTable("GRUPPENRICHTLINIE");

            // Gruppenrichtlinie has three named indexes. Only the one on ID is unique, so several
            // rows may share an Ebene or a GID value.
            entity.HasIndex(e => e.Ebene, "GRUPPENRICHTLINIE$Ebene");

            entity.HasIndex(e => e.Gid, "GRUPPENRICHTLINIE$GID");

            entity.HasIndex(e => e.Id, "GRUPPENRICHTLINIE$ID1").IsUnique();

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Angelegt)
                .HasColumnType("datetime")
                .HasColumnName("ANGELEGT");
            // With no HasColumnName, the column takes the property name Ebene unchanged, as
            // varchar(5).
            entity.Property(e => e.Ebene)
                .HasMaxLength(5)
                .IsUnicode(false);
            // The column name uses the umlaut form GEÄNDERT, unlike the GEAENDERT spelling in
            // Benutzer and Mandanten. Queries written by hand must use the exact spelling of each
            // table.
            entity.Property(e => e.Geändert)
                .HasColumnType("datetime")
                .HasColumnName("GEÄNDERT");
            entity.Property(e => e.Gid).HasColumnName("GID");
            entity.Property(e => e.Qskey)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("QSKEY");
        });

        // ImportBeleg has the same columns and lengths as TdiBeleg, but no relationship is
        // configured for it here. EF therefore sets no foreign key and no delete behaviour for it.
        modelBuilder.Entity<ImportBeleg>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("PK_importbeleg");

            entity.ToTable("ImportBeleg");

            // The key is never generated by EF or the database. Each new ImportBeleg needs its Id
            // assigned before Add; the same applies to ImportDefinition, ImportEntscheidung and
            // ImportSession below.
            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.BelegId).HasMaxLength(40);
            entity.Property(e => e.Buchungstext).HasMaxLength(2048);
            entity.Property(e => e.Datum).HasColumnType("datetime");
            entity.Property(e => e.ErstelltAm).HasColumnType("datetime");
            entity.Property(e => e.FahrzeugId).HasMaxLength(40);
            entity.Property(e => e.GeaendertAm).HasColumnType("datetime");
            entity.Property(e => e.Kennzeichen).HasMaxLength(255);
            entity.Property(e => e.KostenartId).HasMaxLength(40);
            entity.Property(e => e.KraftstoffId).HasMaxLength(40);
            entity.Property(e => e.MandantId).HasMaxLength(40);
            entity.Property(e => e.Rechnung).HasMaxLength(255);
            entity.Property(e => e.Warensorte).HasMaxLength(255);
        });

        modelBuilder.Entity<ImportConfig>(entity =>
        {
            // ConfigItem is the string key, so each configuration item exists once. Under the
            // case-insensitive collation, items differing only in case are one row to the server
            // but two entities to EF, and the second insert fails with a key violation.
            entity.HasKey(e => e.ConfigItem).HasName("PK_importconfig");

            entity.ToTable("ImportConfig");

            entity.Property(e => e.ConfigItem).HasMaxLength(255);
            // The lowercase column name value differs from the property name only in case, which
            // the case-insensitive collation accepts as well.
            entity.Property(e => e.Value)
                .HasMaxLength(1024)
                .HasColumnName("value");
        });

        modelBuilder.Entity<ImportDefinition>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("PK_importdefinition");

            entity.ToTable("ImportDefinition");

            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.Clzz).HasMaxLength(1024);
            entity.Property(e => e.DefinitionsVersion).HasMaxLength(10);
            entity.Property(e => e.DllName).HasMaxLength(1024);
            entity.Property(e => e.ErstellDatum).HasColumnType("datetime");
            entity.Property(e => e.Hersteller).HasMaxLength(128);
            // The xml column type makes SQL Server parse XmlContent on insert and update. A string
            // that is not well-formed XML is rejected during SaveChanges.
            entity.Property(e => e.XmlContent).HasColumnType("xml");
        });

        modelBuilder.Entity<ImportEntscheidung>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("PK_importentscheidung");

            entity.ToTable("ImportEntscheidung");

            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.Antwort).HasMaxLength(2048);
            entity.Property(e => e.ErstelltAm).HasColumnType("datetime");
            entity.Property(e => e.GeaendertAm).HasColumnType("datetime");
            entity.Property(e => e.Hinweis).HasMaxLength(2048);
            entity.Property(e => e.ProblemKreis).HasMaxLength(255);
        });

        modelBuilder.Entity<ImportSession>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("PK_importsession");

            entity.ToTable("ImportSession");

            entity.Property(e => e.Id).ValueGeneratedNever();
            // DateiPfad allows up to 4000 characters, the largest nvarchar length below
            // nvarchar(max).
            entity.Property(e => e.DateiPfad).HasMaxLength(4000);
            entity.Property(e => e.ErsteBetankung).HasColumnType("datetime");
            entity.Property(e => e.ErstelltAm).HasColumnType("datetime");
            entity.Property(e => e.ErstelltVon).HasMaxLength(36);
            entity.Property(e => e.GeaendertAm).HasColumnType("datetime");
            entity.Property(e => e.LetzteBetankung).HasColumnType("datetime");
            entity.Property(e => e.Status).HasMaxLength(255);
            entity.Property(e => e.StorniertAm).HasColumnType("datetime");
            entity.Property(e => e.StorniertVon).HasMaxLength(36);
            // decimal(18, 8), as in TdiSession, keeps the fractional litres and cents, for
            // example 12.75000000.
            entity.Property(e => e.SumKundeBrutto).HasColumnType("decimal(18, 8)");
            entity.Property(e => e.SumKundeNetto).HasColumnType("decimal(18, 8)");
            entity.Property(e => e.SumLiter).HasColumnType("decimal(18, 8)");
        });

        modelBuilder.Entity<ImportWarenCode>(entity =>
        {
            // ImportWarenCode is keyed by the code string itself, so each WarenCode maps to
            // exactly one KostenartName. Adding a second entry for a known code fails on the key.
            entity.HasKey(e => e.WarenCode).HasName("PK_importwarencode");

            entity.ToTable("ImportWarenCode");

            entity.Property(e => e.WarenCode).HasMaxLength(255);
            entity.Property(e => e.KostenartName).HasMaxLength(1024);
        });

        modelBuilder.Entity<Konfiguration>(entity =>
        {
            // Konfiguration stores one Value per Key, and both are limited to 200 characters. Key
            // comparison on the server follows the case-insensitive collation.
            entity.HasKey(e => e.Key).HasName("PK__Konfigur__C41E02887AF13DF7");

            entity.ToTable("Konfiguration");

            entity.Property(e => e.Key).HasMaxLength(200);
            entity.Property(e => e.Geaendert).HasColumnType("datetime");
            entity.Property(e => e.Value).HasMaxLength(200);
        });

        modelBuilder.Entity<KonfigurationUser>(entity =>
        {
            // The key pairs Key with AnwenderId, so the same configuration key can hold one value
            // per AnwenderId. Find needs Key first, then AnwenderId.
            entity.HasKey(e => new { e.Key, e.AnwenderId }).HasName("PK_KonfigUser");

            entity.ToTable("KonfigurationUser");

            entity.Property(e => e.Key).HasMaxLength(200);
            entity.Property(e => e.AnwenderId).HasMaxLength(36);
            entity.Property(e => e.Geaendert).HasColumnType("datetime");
            entity.Property(e => e.Value).HasMaxLength(200);
        });

        modelBuilder.Entity<Konvertierungen>(entity =>
        {
            // The key is the name string, mapped to the lowercase column name, so each name can
            // appear once in Konvertierungen.
            entity.HasKey(e => e.Name).HasName("PK__Konverti__72E12F1A11D4A34F");

            entity.ToTable("Konvertierungen");

            entity.Property(e => e.Name)
                .HasMaxLength(255)
                .HasColumnName("name");
            entity.Property(e => e.Benutzer)
                .HasMaxLength(50)
                .HasColumnName("benutzer");
            entity.Property(e => e.Computer)
                .HasMaxLength(2048)
                .HasColumnName("computer");
            // Timestamp is an ordinary datetime column. It is not marked as a row version or
            // concurrency token, so EF does not compare it when updating.
            entity.Property(e => e.Timestamp)
                .HasColumnType("datetime")
                .HasColumnName("timestamp");
        });

        modelBuilder.Entity<Laender>(entity =>
        {
            // LAENDER is keyed by ID and also has a separate non-unique index on the same column.
            // Every text column here is varchar with a fixed maximum.
            entity.HasKey(e => e.Id).HasName("LAENDER$PrimaryKey");

            entity.ToTable("LAENDER");

            entity.HasIndex(e => e.Id, "LAENDER$ID");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Adac)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ADAC");
            entity.Property(e => e.Au)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AU");
            entity.Property(e => e.Hu)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("HU");
            entity.Property(e => e.IdDefMwst).HasColumnName("ID_DEF_MWST");
            // KENNZEICHENMUSTER is varchar(20); longer values are rejected by the server at save
            // time.
            entity.Property(e => e.Kennzeichenmuster)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("KENNZEICHENMUSTER");
            entity.Property(e => e.Kfz)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("KFZ");
            entity.Property(e => e.Kuerzel)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("KUERZEL");
            entity.Property(e => e.Land)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("LAND");
            entity.Property(e => e.Vorwahl)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("VORWAHL");
            entity.Property(e => e.Waehrung)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("WAEHRUNG");
            entity.Property(e => e.Waehrungkuerzel)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("WAEHRUNGKUERZEL");
        });

        modelBuilder.Entity<Lizenzen>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("LIZENZEN$PrimaryKey");

            entity.ToTable("LIZENZEN");

            // Pid has a unique index, so two LIZENZEN rows with the same Pid cannot both be saved.
            // The second one fails with a DbUpdateException raised from the database.
            entity.HasIndex(e => e.Pid, "LIZENZEN$PID").IsUnique();

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Count).HasColumnName("COUNT");
            entity.Property(e => e.Key)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("KEY");
            // In this table LOG is a datetime column, while in Benutzer and Mandanten a column of
            // the same name holds varchar text.
            entity.Property(e => e.Log)
                .HasColumnType("datetime")
                .HasColumnName("LOG");
            entity.Property(e => e.Pid)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("PID");
            entity.Property(e => e.Sn)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("SN");
            entity.Property(e => e.Typ).HasColumnName("TYP");
            entity.Property(e => e.Uid)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("UID");
        });

        modelBuilder.Entity<Mandanten>(entity =>
        {
            // MANDANTEN is keyed by KARTNR. The three indexes that follow are non-unique and only
            // speed up lookups by country, customer number and reactivation code.
            entity.HasKey(e => e.Kartnr).HasName("MANDANTEN$PrimaryKey");

            entity.ToTable("MANDANTEN");

            entity.HasIndex(e => e.IdLaender, "MANDANTEN$ID_LAENDER");

            entity.HasIndex(e => e.BravoviaKunummer, "MANDANTEN$BRAVOVIA_KUNUMMER");

            entity.HasIndex(e => e.Reaktivierungscode, "MANDANTEN$REAKTIVIERUNGSCODE");

            entity.Property(e => e.Kartnr).HasColumnName("KARTNR");
            entity.Property(e => e.AlertMaxKm1).HasColumnName("ALERT_MAX_KM1");
            entity.Property(e => e.AlertMaxKm2).HasColumnName("ALERT_MAX_KM2");
            entity.Property(e => e.Angelegt)
                .HasColumnType("datetime")
                .HasColumnName("ANGELEGT");
            entity.Property(e => e.Ansprechpartner)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("ANSPRECHPARTNER");
            entity.Property(e => e.BakAutoAktiv).HasColumnName("BAK_AUTO_AKTIV");
            entity.Property(e => e.BakGen).HasColumnName("BAK_GEN");
            entity.Property(e => e.BakLast)
                .HasColumnType("datetime")
                .HasColumnName("BAK_LAST");
            entity.Property(e => e.BakPfad)
                .HasMaxLength(500)
                .HasColumnName("BAK_PFAD");
            entity.Property(e => e.Betragsart).HasColumnName("BETRAGSART");
            entity.Property(e => e.Bezeichnung)
                .HasMaxLength(50)
                .IsUnicode(false);
            entity.Property(e => e.CheckoutDate)
                .HasColumnType("datetime")
                .HasColumnName("CHECKOUT_DATE");
            entity.Property(e => e.CheckoutMandant).HasColumnName("CHECKOUT_MANDANT");
            entity.Property(e => e.CheckoutNewMaId).HasColumnName("CHECKOUT_NEW_MA_ID");
            entity.Property(e => e.CheckoutReady).HasColumnName("CHECKOUT_READY");
            entity.Property(e => e.CheckoutUser).HasColumnName("CHECKOUT_USER");
            // CONNECTION_STRING holds at most 50 characters. Anything longer fails at save time,
            // not when the property is set.
            entity.Property(e => e.ConnectionString)
                .HasMaxLength(50)
                .HasColumnName("CONNECTION_STRING");
            entity.Property(e => e.DmAlternativ).HasColumnName("DM_ALTERNATIV");
            // DM_BASISPFAD is nchar(255), so every stored path is padded with spaces to 255
            // characters. Code building file paths from it must trim it first, and the same
            // padding applies to DM_BEREICH_ORDNER at 50.
            entity.Property(e => e.DmBasispfad)
                .HasMaxLength(255)
                .IsFixedLength()
                .HasColumnName("DM_BASISPFAD");
            entity.Property(e => e.DmBereich).HasColumnName("DM_BEREICH");
            entity.Property(e => e.DmBereichOrdner)
                .HasMaxLength(50)
                .IsFixedLength()
                .HasColumnName("DM_BEREICH_ORDNER");
            entity.Property(e => e.DmCheckDoubleName).HasColumnName("DM_CHECK_DOUBLE_NAME");
            entity.Property(e => e.DmDelSourcedoc).HasColumnName("DM_DEL_SOURCEDOC");
            entity.Property(e => e.DmEquipmentnr).HasColumnName("DM_EQUIPMENTNR");
            entity.Property(e => e.DmJahr).HasColumnName("DM_JAHR");
            entity.Property(e => e.DmKennzeichen).HasColumnName("DM_KENNZEICHEN");
            entity.Property(e => e.DmMandant).HasColumnName("DM_MANDANT");
            entity.Property(e => e.DmOhneDragdrop).HasColumnName("DM_OHNE_DRAGDROP");
            entity.Property(e => e.Email)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("EMAIL");
            entity.Property(e => e.Firma)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("FIRMA");
            entity.Property(e => e.Geaendert)
                .HasColumnType("datetime")
                .HasColumnName("GEAENDERT");
            entity.Property(e => e.GezBetrag).HasColumnName("GEZ_BETRAG");
            entity.Property(e => e.IdLaender).HasColumnName("ID_LAENDER");
            entity.Property(e => e.Inaktiv).HasColumnName("INAKTIV");
            entity.Property(e => e.BravoviaKunummer)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("BRAVOVIA_KUNUMMER");
            entity.Property(e => e.Log)
                .IsUnicode(false)
                .HasColumnName("LOG");
            entity.Property(e => e.MdOrdnerExist).HasColumnName("MD_ORDNER_EXIST");
            entity.Property(e => e.MehrLaenderverwaltung).HasColumnName("MEHR_LAENDERVERWALTUNG");
            entity.Property(e => e.Name2)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("NAME2");
            entity.Property(e => e.Notiz)
                .IsUnicode(false)
                .HasColumnName("NOTIZ");
            entity.Property(e => e.Nr).HasColumnName("NR");
            entity.Property(e => e.Ort)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("ORT");
            // PLZ is varchar(5). A six-character value passes EF and is rejected by SQL Server
            // with a truncation error.
            entity.Property(e => e.Plz)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PLZ");
            entity.Property(e => e.Reaktivierungscode)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("REAKTIVIERUNGSCODE");
            entity.Property(e => e.Strasse)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("STRASSE");
            entity.Property(e => e.Syskey)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("SYSKEY");
            entity.Property(e => e.Telefax)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("TELEFAX");
            entity.Property(e => e.Telefon)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("TELEFON");
            entity.Property(e => e.UpdateVersion)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("UPDATE_VERSION");
            entity.Property(e => e.Webadress)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("WEBADRESS");
        });

        modelBuilder.Entity<Meldung>(entity =>
        {
            // MELDUNG uses DATUM as its key, so two messages with the same datetime value cannot
            // both be stored. Datetime values are rounded to steps of .000, .003 or .007 seconds,
            // so entries made within the same few milliseconds can share a key.
            entity.HasKey(e => e.Datum).HasName("MELDUNG$PrimaryKey");

            entity.ToTable("MELDUNG");

            entity.HasIndex(e => e.Datum, "MELDUNG$ID");

            entity.Property(e => e.Datum)
                .HasColumnType("datetime")
                .HasColumnName("DATUM");
            entity.Property(e => e.Client)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CLIENT");
            entity.Property(e => e.Mandant).HasColumnName("MANDANT");
            entity.Property(e => e.Meldung1)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("MELDUNG");
            entity.Property(e => e.Mnr).HasColumnName("MNR");
            // USER is a reserved word in T-SQL. EF brackets the column name in generated SQL, but
            // hand-written SQL against this table must bracket it too.
            entity.Property(e => e.User)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("USER");
        });

        modelBuilder.Entity<MySysFp>(entity =>
        {
            // With no key, EF treats mySysFP as read-only for tracking. Rows come back from
            // queries but cannot be added, changed or removed through SaveChanges.
            entity.HasNoKey();

            entity.ToTable("mySysFP");

            entity.Property(e => e.Keytext)
                .IsUnicode(false)
                .HasColumnName("KEYTEXT");
            entity.Property(e => e.Lizkey)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("LIZKey");
            entity.Property(e => e.Qkey)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("QKey");
            entity.Property(e => e.Regdate)
                .HasColumnType("datetime")
                .HasColumnName("REGDATE");
            entity.Property(e => e.Typ)
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("TYP");
        });

        modelBuilder.Entity<Registriertelizenzen>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("REGISTRIERTELIZENZEN$PrimaryKey");

            entity.ToTable("REGISTRIERTELIZENZEN");

            // REGISTRIERTELIZENZEN adds a non-unique index on its own key column, matching the
            // pattern of other tables here.
            entity.HasIndex(e => e.Id, "REGISTRIERTELIZENZEN$ID");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Hash)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("HASH");
            // LIZENZVON and LIZENZBIS use SQL Server datetime, which has a narrower range than
            // .NET DateTime. An unset DateTime.MinValue in a non-nullable property is rejected on
            // insert.
            entity.Property(e => e.Lizenzbis)
                .HasColumnType("datetime")
                .HasColumnName("LIZENZBIS");
            entity.Property(e => e.Lizenzcount).HasColumnName("LIZENZCOUNT");
            entity.Property(e => e.Lizenzname)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("LIZENZNAME");
            entity.Property(e => e.Lizenztyp).HasColumnName("LIZENZTYP");
            entity.Property(e => e.Lizenzvon)
                .HasColumnType("datetime")
                .HasColumnName("LIZENZVON");
        });

        modelBuilder.Entity<Registrierung>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("REGISTRIERUNG$PrimaryKey");

            entity.ToTable("REGISTRIERUNG");

            entity.HasIndex(e => e.Id, "REGISTRIERUNG$ID");

            // Registrierung's ID is never generated, so the caller chooses it. Adding two new
            // registrations with the same ID throws in the change tracker before any SQL runs.
            entity.Property(e => e.Id)
                .ValueGeneratedNever()
                .HasColumnName("ID");
            entity.Property(e => e.Aktiv).HasColumnName("AKTIV");
            entity.Property(e => e.Aktivierungskey)
                .HasMaxLength(32)
                .IsUnicode(false)
                .HasColumnName("AKTIVIERUNGSKEY");
            entity.Property(e => e.Ansprechpartner)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("ANSPRECHPARTNER");
            entity.Property(e => e.Bpknr)
                .HasMaxLength(10)
                .HasColumnName("BPKNR");
            entity.Property(e => e.Doregistering).HasColumnName("DOREGISTERING");
            entity.Property(e => e.Email)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("EMAIL");
            entity.Property(e => e.Firma)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("FIRMA");
            entity.Property(e => e.Hardwarehash)
                .HasMaxLength(32)
                .IsUnicode(false)
                .HasColumnName("HARDWAREHASH");
            entity.Property(e => e.Hwh).HasColumnName("HWH");
            entity.Property(e => e.Kundennr)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("KUNDENNR");
            entity.Property(e => e.LizenzStatus).HasColumnName("LIZENZ_STATUS");
            entity.Property(e => e.Mainhash)
                .HasMaxLength(72)
                .IsUnicode(false)
                .HasColumnName("MAINHASH");
            entity.Property(e => e.Name2)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("NAME2");
            entity.Property(e => e.Ort)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("ORT");
            entity.Property(e => e.Plz)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PLZ");
            entity.Property(e => e.Strasse)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("STRASSE");
            entity.Property(e => e.Telefax)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("TELEFAX");
            entity.Property(e => e.Telefon)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("TELEFON");
            // WebResKey has no column name mapping, so the column is named WebResKey.
            // IsFixedLength with Unicode left on makes it nchar(100), padded with spaces when read
            // back.
            entity.Property(e => e.WebResKey)
                .HasMaxLength(100)
                .IsFixedLength();
            entity.Property(e => e.Wvnr)
                .HasMaxLength(5)
                .HasColumnName("WVNR");
        });

        modelBuilder.Entity<SchemaMigration>(entity =>
        {
            // The key is MigrationStep, so each step appears once. MigrationDate, Version and
            // Workstation only record details of that step.
            entity.HasKey(e => e.MigrationStep).HasName("PK_schemamigrations");

            entity.Property(e => e.MigrationDate).HasColumnType("datetime");
            entity.Property(e => e.Version).HasMaxLength(10);
            entity.Property(e => e.Workstation).HasMaxLength(1024);
        });

        modelBuilder.Entity<Service>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("SERVICE$PrimaryKey");

            entity.ToTable("SERVICE");

            entity.HasIndex(e => e.Cpu, "SERVICE$CPU");

            entity.HasIndex(e => e.Guid, "SERVICE$GUID");

            // SERVICE has four named indexes. Only the one on ID is unique, so CPU, GUID and SKEY
            // values may repeat across rows.
            entity.HasIndex(e => e.Id, "SERVICE$ID").IsUnique();

            entity.HasIndex(e => e.Skey, "SERVICE$SKEY");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Cpu)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CPU");
            entity.Property(e => e.DauerMin).HasColumnName("DAUER_MIN");
            entity.Property(e => e.Guid)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("GUID");
            // INTERVAL, like USER in MELDUNG, is a T-SQL reserved word and needs brackets in
            // hand-written queries.
            entity.Property(e => e.Interval).HasColumnName("INTERVAL");
            entity.Property(e => e.IpAdresse)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("IP_ADRESSE");
            entity.Property(e => e.LastError)
                .IsUnicode(false)
                .HasColumnName("LAST_ERROR");
            entity.Property(e => e.LastOk)
                .HasColumnType("datetime")
                .HasColumnName("LAST_OK");
            entity.Property(e => e.LastStart)
                .HasColumnType("datetime")
                .HasColumnName("LAST_START");
            entity.Property(e => e.Mandant).HasColumnName("MANDANT");
            entity.Property(e => e.Server).HasColumnName("SERVER");
            entity.Property(e => e.Skey)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("SKEY");
            entity.Property(e => e.Status).HasColumnName("STATUS");
            entity.Property(e => e.Version)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("VERSION");
        });

        modelBuilder.Entity<SqlDirect>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("PK_sqldirect");

            entity.ToTable("SqlDirect");

            // SqlDirect's Id is assigned by the caller. Exception and Workstation each allow up to
            // 4000 characters, and longer text fails at save time.
            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.Exception).HasMaxLength(4000);
            entity.Property(e => e.LastRun).HasColumnType("datetime");
            entity.Property(e => e.LastSuccessRun).HasColumnType("datetime");
            entity.Property(e => e.Name).HasMaxLength(128);
            entity.Property(e => e.RunMode).HasMaxLength(30);
            entity.Property(e => e.Workstation).HasMaxLength(4000);
        });

        modelBuilder.Entity<TaskLog>(entity =>
        {
            // TaskLog sets only this column type. Its key and table name come from EF's
            // conventions and the TaskLogs property.
            entity.Property(e => e.CreatedOn).HasColumnType("datetime");
        });

        modelBuilder.Entity<TdiBeleg>(entity =>
        {
            // TdiBeleg has no HasKey call, so its Id is the key by convention. ValueGeneratedNever
            // below makes the caller supply it.
            entity.ToTable("TdiBeleg");

            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.BelegId).HasMaxLength(40);
            entity.Property(e => e.Datum).HasColumnType("datetime");
            entity.Property(e => e.ErstelltAm).HasColumnType("datetime");
            entity.Property(e => e.FahrzeugId).HasMaxLength(40);
            entity.Property(e => e.GeaendertAm).HasColumnType("datetime");
            entity.Property(e => e.Kennzeichen).HasMaxLength(255);
            entity.Property(e => e.KostenartId).HasMaxLength(40);
            entity.Property(e => e.KraftstoffId).HasMaxLength(40);
            entity.Property(e => e.MandantId).HasMaxLength(40);
            entity.Property(e => e.Rechnung).HasMaxLength(255);
            entity.Property(e => e.Warensorte).HasMaxLength(255);

            // Each TdiBeleg belongs to one TdiSession through TdiSessionId. With ClientSetNull,
            // deleting a session makes EF null TdiSessionId on Belege that are loaded in the same
            // context. Belege still in the database only make the delete fail on
            // FK_TdiBeleg_TdiSession.
            entity.HasOne(d => d.TdiSession).WithMany(p => p.TdiBelegs)
                .HasForeignKey(d => d.TdiSessionId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_TdiBeleg_TdiSession");
        });

        modelBuilder.Entity<TdiDefinitionDatei>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("PK_TdiDefinition");

            entity.ToTable("TdiDefinitionDatei");

            // The unique index allows many versions per Tankdatenhersteller but each version only
            // once. Manufacturer "A" with versions "1" and "2" saves, while a second row for "A"
            // and "1" is rejected.
            entity.HasIndex(e => new { e.Tankdatenhersteller, e.DefinitionsVersion }, "UN_TdiDefinition").IsUnique();

            // XmlDatei is also unique, so the same file content cannot be registered under two
            // manufacturer and version pairs.
            entity.HasIndex(e => e.XmlDatei, "UQ__TdiDefin__0CBEE07E6CA31EA0").IsUnique();

            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.DefinitionsVersion).HasMaxLength(10);
            entity.Property(e => e.Tankdatenhersteller).HasMaxLength(128);
        });

        modelBuilder.Entity<TdiEntscheidung>(entity =>
        {
            entity.ToTable("TdiEntscheidung");

            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.Antwort).HasMaxLength(2048);
            entity.Property(e => e.ErstelltAm).HasColumnType("datetime");
            entity.Property(e => e.GeaendertAm).HasColumnType("datetime");
            entity.Property(e => e.Hinweis).HasMaxLength(2048);
            entity.Property(e => e.ProblemKreis).HasMaxLength(255);

            // No OnDelete is given for this relationship, so EF's convention decides. Deleting a
            // TdiBeleg cascades to its Entscheidungen if TdiBelegId is required; if it is
            // optional, EF nulls TdiBelegId on loaded Entscheidungen instead.
            entity.HasOne(d => d.TdiBeleg).WithMany(p => p.TdiEntscheidungs)
                .HasForeignKey(d => d.TdiBelegId)
                .HasConstraintName("FK_TdiEntscheidung_TdiBeleg");

            // TdiEntscheidung also points at its session. Because of ClientSetNull, a TdiSession
            // can only be deleted once the database holds no Entscheidungen or Belege still
            // referring to it.
            entity.HasOne(d => d.TdiSession).WithMany(p => p.TdiEntscheidungs)
                .HasForeignKey(d => d.TdiSessionId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_TdiEntscheidung_TdiSession");
        });

        modelBuilder.Entity<TdiSession>(entity =>
        {
            entity.ToTable("TdiSession");

            // TdiSession mirrors ImportSession column for column, with the same caller-assigned
            // Id.
            entity.Property(e => e.Id).ValueGeneratedNever();
            entity.Property(e => e.DateiPfad).HasMaxLength(4000);
            entity.Property(e => e.ErsteBetankung).HasColumnType("datetime");
            entity.Property(e => e.ErstelltAm).HasColumnType("datetime");
            entity.Property(e => e.ErstelltVon).HasMaxLength(36);
            entity.Property(e => e.GeaendertAm).HasColumnType("datetime");
            entity.Property(e => e.LetzteBetankung).HasColumnType("datetime");
            entity.Property(e => e.Status).HasMaxLength(255);
            entity.Property(e => e.StorniertAm).HasColumnType("datetime");
            // StorniertVon allows 36 characters, as ErstelltVon in this entity and StorniertVon in
            // ImportSession do.
            entity.Property(e => e.StorniertVon).HasMaxLength(36);
            // decimal(18, 8) leaves 10 digits before the decimal point. A sum of 10,000,000,000 or
            // more fails on save with an arithmetic overflow from SQL Server.
            entity.Property(e => e.SumKundeBrutto).HasColumnType("decimal(18, 8)");
            entity.Property(e => e.SumKundeNetto).HasColumnType("decimal(18, 8)");
            entity.Property(e => e.SumLiter).HasColumnType("decimal(18, 8)");

            // Sessions depend on a TdiDefinitionDatei. With ClientSetNull, removing a definition
            // file while sessions still point at it in the database fails on
            // FK_TdiSession_TdiDefinitionDatei.
            entity.HasOne(d => d.TdiDefinitionDatei).WithMany(p => p.TdiSessions)
                .HasForeignKey(d => d.TdiDefinitionDateiId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_TdiSession_TdiDefinitionDatei");
        });

        modelBuilder.Entity<Translation>(entity =>
        {
            // Translation keeps one Value per pair of Key and Lang. Find must receive Key before
            // Lang, and the server compares both under the case-insensitive collation.
            entity.HasKey(e => new { e.Key, e.Lang }).HasName("PK_translation");

            entity.ToTable("Translation");

            entity.Property(e => e.Key).HasMaxLength(2048);
            entity.Property(e => e.Lang).HasMaxLength(2048);
            entity.Property(e => e.Value).HasMaxLength(2048);
        });
    }
}
