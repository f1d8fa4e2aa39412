/*
 * Pairs an integer Count, not an Id, with a required Bezeichnung text.
 */
namespace ClientDb;

public partial class Aufbau
{
    public int Count { get; set; }

    public string Bezeichnung { get; set; } = null!;
}
