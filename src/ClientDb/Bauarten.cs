namespace ClientDb;

public partial class Bauarten
{
    /// <summary>
    /// Count acts as the key; Typ uses the vehicle-class codes below.
    /// </summary>
    public int Count { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public int? Max { get; set; }

    /// <summary>
    /// 1 PKW 2 LKW 3 Zugmaschine 4 Sattel 5 Anhänger 6 NfZ 7 Motorrad
    /// </summary>
    public int? Typ { get; set; }
}
