/*
 * Ties a vehicle number PkwNr to a byte State and a description, with the related Fuhrpark row
 * reached through PkwNrNavigation.
 */
using System;

namespace ClientDb;

public partial class CioVehicle
{
    public int Id { get; set; }

    public int PkwNr { get; set; }

    public byte State { get; set; }

    public DateTime CreatedOn { get; set; }

    public bool? IsDeleted { get; set; }

    public string Description { get; set; } = null!;

    /// <summary>
    /// Initialized with null!, so it is null until assigned.
    /// </summary>
    public virtual Fuhrpark PkwNrNavigation { get; set; } = null!;
}
