/*
 * Pairs an Id with a required integer ReleaseId, as Dsmfuhrpark and Dsmsqlzusatz do.
 */
namespace ClientDb;

public partial class Dsmfpkalender
{
    public int Id { get; set; }

    public int ReleaseId { get; set; }
}
