/*
 * Pairs two non-nullable int properties, both 0 on a new instance.
 */
namespace SystemDb;

public class Dsmfpsystem
{
    public int Id { get; set; }

    public int ReleaseId { get; set; }
}
