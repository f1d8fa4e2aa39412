/*
 * Holds a Knummer with a KzVon to KzBis range, old and new Pkwnr values, a Kmstand, an IdUser and
 * a creation time. Nothing here checks that KzBis comes after KzVon.
 */
using System;

namespace ClientDb;

public class Kzhi
{
    public int Id { get; set; }

    public int? AltePkwnr { get; set; }

    public int? NeuePkwnr { get; set; }

    public string Knummer { get; set; }

    public DateTime? KzVon { get; set; }

    public DateTime? KzBis { get; set; }

    public int? Kmstand { get; set; }

    public int? IdUser { get; set; }

    public DateTime? Angelegt { get; set; }
}
