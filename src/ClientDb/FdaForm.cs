/*
 * Data holder with an Id, a Keyname, caption text, a hide flag, a caption length and help text.
 */
namespace ClientDb;

public partial class FdaForm
{
    public int Id { get; set; }

    public string? Keyname { get; set; }

    public string? Caption { get; set; }

    public bool? Ausblenden { get; set; }

    public int? CaptionLen { get; set; }

    public string? Helptext { get; set; }
}
