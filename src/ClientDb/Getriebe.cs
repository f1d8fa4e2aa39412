/*
 * Carries only an integer Id, with no further data here.
 */
namespace ClientDb;

public class Getriebe
{
    public int Id { get; set; }
}
