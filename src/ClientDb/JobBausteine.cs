/*
 * Holds one record of fifty nullable yes/no options, OptN, keyed by Id. It also carries a separate
 * nullable Idnr, creation and change timestamps and an import flag. The class has no behaviour and
 * only carries values between storage and callers.
 */
using System;

namespace ClientDb;

public class JobBausteine
{
    public int Id { get; set; }

    /// <summary>
    /// Idnr is nullable and separate from the key Id, so a record can exist without it.
    /// </summary>
    public int? Idnr { get; set; }

    /// <summary>
    /// Each OptN has three states, and null is distinct from false. Code reading an option must
    /// decide how to treat an unset one; GetValueOrDefault(), for example, turns null into false.
    /// </summary>
    public bool? Opt1 { get; set; }

    public bool? Opt2 { get; set; }

    public bool? Opt3 { get; set; }

    public bool? Opt4 { get; set; }

    public bool? Opt5 { get; set; }

    public bool? Opt6 { get; set; }

    public bool? Opt7 { get; set; }

    public bool? Opt8 { get; set; }

    public bool? Opt9 { get; set; }

    public bool? Opt10 { get; set; }

    public bool? Opt11 { get; set; }

    public bool? Opt12 { get; set; }

    public bool? Opt13 { get; set; }

    public bool? Opt14 { get; set; }

    public bool? Opt15 { get; set; }

    public bool? Opt16 { get; set; }

    public bool? Opt17 { get; set; }

    public bool? Opt18 { get; set; }

    public bool? Opt19 { get; set; }

    public bool? Opt20 { get; set; }

    public bool? Opt21 { get; set; }

    public bool? Opt22 { get; set; }

    public bool? Opt23 { get; set; }

    public bool? Opt24 { get; set; }

    public bool? Opt25 { get; set; }

    public bool? Opt26 { get; set; }

    public bool? Opt27 { get; set; }

    public bool? Opt28 { get; set; }

    public bool? Opt29 { get; set; }

    public bool? Opt30 { get; set; }

    public bool? Opt31 { get; set; }

    public bool? Opt32 { get; set; }

    public bool? Opt33 { get; set; }

    public bool? Opt34 { get; set; }

    public bool? Opt35 { get; set; }

    public bool? Opt36 { get; set; }

    public bool? Opt37 { get; set; }

    public bool? Opt38 { get; set; }

    public bool? Opt39 { get; set; }

    public bool? Opt40 { get; set; }

    public bool? Opt41 { get; set; }

    public bool? Opt42 { get; set; }

    public bool? Opt43 { get; set; }

    public bool? Opt44 { get; set; }

    public bool? Opt45 { get; set; }

    public bool? Opt46 { get; set; }

    public bool? Opt47 { get; set; }

    public bool? Opt48 { get; set; }

    public bool? Opt49 { get; set; }

    public bool? Opt50 { get; set; }

    /// <summary>
    /// Angelegt and Geaendert are plain nullable values. Nothing here sets them, so they stay null
    /// until a caller assigns them.
    /// </summary>
    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public bool? Import { get; set; }
}
