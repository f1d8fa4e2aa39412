/*
 * Maps a required AdBez key to a display name, with an optional time of last change.
 */
using System;

namespace ClientDb;

public partial class AdorganizationUnit
{
    public string AdBez { get; set; } = null!;

    public string DisplayName { get; set; } = null!;

    public DateTime? LastChange { get; set; }
}
