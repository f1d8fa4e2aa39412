/*
 * Data holder with a single non-nullable integer, Pkwnr, and no other members.
 */
namespace ClientDb;

public partial class FahrzeugeVerfügbar
{
    public int Pkwnr { get; set; }
}
