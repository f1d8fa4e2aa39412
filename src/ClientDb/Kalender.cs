/*
 * Describes one calendar entry linked to a Kfz, a Fuhrpark record, Fahrer in three roles and a
 * Kostenstellen row. It holds the time span, recurrence, reminder and alarm settings, km readings
 * and many import and status fields. The navigation properties hold the related objects, and the
 * Id* columns hold raw keys. Four properties are kept out of the database mapping, and three of
 * them read through to Kfz, so they give real values only when Kfz has been loaded.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ClientDb;

public class Kalender
{
    public virtual Kfz Kfz { get; set; }
    public virtual Fuhrpark Fuhrpark { get; set; }
    /// <summary>
    /// ReserviertVon, AntwortDurch and Fahrer all reference Fahrer, so the same type is linked in
    /// three separate roles.
    /// </summary>
    public virtual Fahrer ReserviertVon { get; set; }
    public virtual Fahrer AntwortDurch { get; set; }
    public virtual Fahrer Fahrer { get; set; }
    public virtual Kostenstellen Kostenstelle { get; set; }

    /// <summary>
    /// [NotMapped] keeps CountryId out of the mapping, so its value lives only in memory, and a
    /// freshly loaded entity has it null.
    /// </summary>
    [NotMapped]
    public virtual int? CountryId { get; set; }
    [NotMapped]
    public virtual int? IdBauarten => Kfz?.IdBauarten;
    [NotMapped]
    public virtual int IdMarken => Kfz?.IdMarken ?? default;
    [NotMapped]
    public virtual int IdModelle => Kfz?.IdModelle ?? default;

    /// <summary>
    /// EventId and StartDateTime are non-nullable, so every entry carries them, while EndDateTime
    /// may be null.
    /// </summary>
    public int EventId { get; set; }

    public DateTime StartDateTime { get; set; }

    public DateTime? EndDateTime { get; set; }

    public int? IdFuhrpark { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdKostenstellen { get; set; }

    public int? RecurrenceState { get; set; }

    /// <summary>
    /// IsAllDayEvent, IsMeeting, IsPrivate and IsReminder are stored as nullable int rather than
    /// bool, so readers compare numbers instead of testing a flag.
    /// </summary>
    public int? IsAllDayEvent { get; set; }

    public string Subject { get; set; }

    public string Location { get; set; }

    public string Body { get; set; }

    public DateTime? Created { get; set; }

    public DateTime? Modified { get; set; }

    public int? BusyStatus { get; set; }

    public int? ImportanceLevel { get; set; }

    public int? LabelId { get; set; }

    public int? RecurrencePatternId { get; set; }

    public int? ScheduleId { get; set; }

    public int? IsrecurrenceExceptionDeleted { get; set; }

    public DateTime? RexceptionStartTimeOrig { get; set; }

    public DateTime? RexceptionEndTimeOrig { get; set; }

    public int? IsMeeting { get; set; }

    public int? IsPrivate { get; set; }

    public int? IsReminder { get; set; }

    public int? ReminderMinutesBeforeStart { get; set; }

    public string CustomPropertiesXmldata { get; set; }

    public bool? NewCalenderTerm { get; set; }

    public int? Priorität { get; set; }

    public string Importinfo { get; set; }

    public bool? Import { get; set; }

    public bool? Bol1 { get; set; }

    public string Text1 { get; set; }

    /// <summary>
    /// KmStart and KmEnde are independent nullable readings. Nothing here checks their order or
    /// computes a distance from them.
    /// </summary>
    public int? KmStart { get; set; }

    public int? KmEnde { get; set; }

    public int? IdTerminart { get; set; }

    public string Durschnittsgeschwindigkeit { get; set; }

    public string AlarmOn { get; set; }

    public string AlarmOf { get; set; }

    public DateTime? AlarmDateOn { get; set; }

    public DateTime? AlarmDateOff { get; set; }

    public bool? Tachograph { get; set; }

    public int? KeyFahrtzielStart { get; set; }

    public int? KeyFahrtzielEnde { get; set; }

    public bool? ErrFlag { get; set; }

    public string Historie { get; set; }

    public int? Qs { get; set; }

    public bool? LmAlert { get; set; }

    public int? LmAlertTyp { get; set; }

    public bool? LmOpen { get; set; }

    public bool? SvrEdited { get; set; }

    public bool? SvrAdhoc { get; set; }

    public string SeerienTerminKey { get; set; }

    public int? IdAdresseKunde { get; set; }

    public int? GeschaetzeLaufleistung { get; set; }

    public int? ResStatus { get; set; }

    public int? ResDurch { get; set; }

    public int? ResAntwortDurch { get; set; }

    public int? Auftragsnr { get; set; }

    public string ActiveDirectoryOrganizationUnit { get; set; }

    public string CustomField { get; set; }

    public string AdditionalDriverIds { get; set; }

    public int? CountPassenger { get; set; }

    public string Country { get; set; }

    public bool? NrwFlag { get; set; }

    public string FsNr { get; set; }

    public bool? IcsVersendet { get; set; }

    public bool? VispironFlag { get; set; }

    public string VispironBuchcode { get; set; }

    public DateTime? VBuchDate { get; set; }

    public int? IdFda { get; set; }

    public int? IdTypFahrt { get; set; }

    public int? IdStandort { get; set; }

    public int? IdFbuch { get; set; }

    public int? KmPrivat { get; set; }

    public int? KmGesch { get; set; }

    public int? KmPendel { get; set; }

    public int? IdProjekt { get; set; }
}
