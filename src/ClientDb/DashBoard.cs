/*
 * Records one dashboard entry by Job number, with who created it, who last changed it and when.
 */
using System;

namespace ClientDb;

public partial class DashBoard
{
    public int Id { get; set; }

    public int? Job { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public int? GeaendertDurch { get; set; }
}
