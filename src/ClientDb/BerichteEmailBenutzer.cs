namespace ClientDb;

public partial class BerichteEmailBenutzer
{
    /// <summary>
    /// Foreignkey zur Tabelle BerichteEmail
    /// </summary>
    public int IdEmail { get; set; }

    /// <summary>
    /// Foreignkey zur Tabelle Benutzer
    /// </summary>
    public int IdBenutzer { get; set; }
}
