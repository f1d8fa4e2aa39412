/*
 * Holds nothing but an integer Id and has no navigation properties.
 */
namespace ClientDb;

public class Getriebehistorie
{
    public int Id { get; set; }
}
