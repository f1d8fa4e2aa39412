/*
 * Data holder keyed by a Guid that links an integer FhzId to a nullable text value, a required
 * change time and a workstation text.
 */
using System;

namespace ClientDb;

public partial class EquimentHistory
{
    public Guid Id { get; set; }

    public int FhzId { get; set; }

    public string? Value { get; set; }

    public DateTime LastChange { get; set; }

    public string? Workstation { get; set; }
}
