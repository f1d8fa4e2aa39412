/*
 * Maps an integer Id to a Feldbezeichnungsname string.
 */
namespace ClientDb;

public class KfzFeldnaman
{
    public int Id { get; set; }

    public string Feldbezeichnungsname { get; set; }
}
