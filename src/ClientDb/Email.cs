/*
 * Stores one mail record: recipient, sender, subject and body, and an optional document held as
 * raw bytes. It also keeps origin fields (Funktion, Modul, Programm), delivery state with an
 * attempt count, last action and last response, error details and a history text. Attachments live
 * in EmailAttachments, and Fahrer is an optional navigation.
 */
using System;
using System.Collections.Generic;

namespace ClientDb;

public partial class Email
{
    public int Id { get; set; }

    public DateTime? Erstellt { get; set; }

    public int? User { get; set; }

    public int? KfzId { get; set; }

    public string? Mailadresse { get; set; }

    public string Absender { get; set; } = null!;

    public string Betreff { get; set; } = null!;

    public string Nachricht { get; set; } = null!;

    public int? IdDokument { get; set; }

    public string? Dateianlage { get; set; }

    public bool? Errormail { get; set; }

    public string Errorcode { get; set; } = null!;

    public string Funktion { get; set; } = null!;

    public string Modul { get; set; } = null!;

    public string Programm { get; set; } = null!;

    public short? Status { get; set; }

    /// <summary>
    /// Attempt counter kept next to Status; LetzteAktion and LetzteRückmeldung hold the latest
    /// action time and response text.
    /// </summary>
    public short? Versuche { get; set; }

    public DateTime? LetzteAktion { get; set; }

    public string? LetzteRückmeldung { get; set; }

    public DateTime? Gesendet { get; set; }

    public bool? Ereldigt { get; set; }

    public string Errortext { get; set; } = null!;

    public string Comuter { get; set; } = null!;

    public string BpKunum { get; set; } = null!;

    public string Vertragsnr { get; set; } = null!;

    public string Historie { get; set; } = null!;

    public byte[]? Dokument { get; set; }

    public virtual Fahrer? Fahrer { get; set; }

    /// <summary>
    /// Starts as an empty List, unlike collections elsewhere that use null!, so items can be added
    /// on a new instance right away.
    /// </summary>
    public virtual ICollection<EmailAttachment> EmailAttachments { get; set; } = new List<EmailAttachment>();
}
