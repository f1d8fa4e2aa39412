/*
 * Combines three nullable Idnr keys in one row with an import flag and timestamps, and nothing
 * here prevents duplicate combinations.
 */
using System;

namespace ClientDb;

public class KategorieBerbaust
{
    public int? IdnrKategorie { get; set; }

    public int? IdnrBericht { get; set; }

    public int? IdnrBaustein { get; set; }

    public bool? Import { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int Id { get; set; }
}
