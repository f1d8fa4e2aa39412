/*
 * Plain data holder: an integer Id plus nullable integer codes and text fields, with no logic of
 * its own.
 */
namespace ClientDb;

public partial class EmailVorlagen
{
    public int Id { get; set; }

    public int? Typ { get; set; }

    public string? Betreff { get; set; }

    public string? Emailtext { get; set; }

    public string? Bodytext { get; set; }

    public string? Format { get; set; }

    public int? Bereich { get; set; }

    public string? BereichName { get; set; }
}
