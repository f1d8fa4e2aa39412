/*
 * Links a Kalender key to an IdAdresseKunde key, with its own Id.
 */
namespace ClientDb;

public class KalenderAdressen
{
    public int? IdKalender { get; set; }

    public int? IdAdresseKunde { get; set; }

    public int Id { get; set; }
}
