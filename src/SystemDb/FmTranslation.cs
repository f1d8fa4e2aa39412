/*
 * Form, Sekt, Feld and Idx are non-nullable strings that start as null through null!, so they hold
 * null until assigned.
 */
namespace SystemDb;

public class FmTranslation
{
    public int Count { get; set; }

    public int App { get; set; }

    public string Form { get; set; } = null!;

    public string Sekt { get; set; } = null!;

    public string Feld { get; set; } = null!;

    public string Idx { get; set; } = null!;

    public string? De { get; set; }

    public string? Gb { get; set; }

    public string? Fr { get; set; }

    public string? Sp { get; set; }
}
