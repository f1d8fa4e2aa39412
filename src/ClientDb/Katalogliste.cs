/*
 * Carries an Id, a nullable Rank and two nullable keys, Idl and Ida.
 */
namespace ClientDb;

public class Katalogliste
{
    public int Id { get; set; }

    public int? Idl { get; set; }

    public int? Rank { get; set; }

    public int? Ida { get; set; }
}
