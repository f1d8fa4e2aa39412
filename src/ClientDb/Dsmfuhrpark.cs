/*
 * Pairs an Id with a required integer ReleaseId, as Dsmfpkalender and Dsmsqlzusatz do.
 */
namespace ClientDb;

public partial class Dsmfuhrpark
{
    public int Id { get; set; }

    public int ReleaseId { get; set; }
}
