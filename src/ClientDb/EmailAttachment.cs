/*
 * Holds one attachment's file name, content disposition and raw bytes, linked to its mail by
 * EmailId and the Email navigation.
 */
namespace ClientDb;

public partial class EmailAttachment
{
    public int Id { get; set; }

    public int EmailId { get; set; }

    public string Filename { get; set; } = null!;

    public string ContentDisposition { get; set; } = null!;

    public byte[] FileContent { get; set; } = null!;

    public virtual Email Email { get; set; } = null!;
}
