/*
 * Pairs an Id with a required integer ReleaseId, as Dsmfpkalender and Dsmfuhrpark do.
 */
namespace ClientDb;

public partial class Dsmsqlzusatz
{
    public int Id { get; set; }

    public int ReleaseId { get; set; }
}
