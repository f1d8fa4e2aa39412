namespace FmWeb.Core.Enums.Legacy;

/// <summary>
/// Licence state, stored as short in REGISTRIERUNG.LIZENZ_STATUS; 0 is the valid state.
/// </summary>
public enum LicenseStatus
{
    Ok = 0,
    NotRegistered = 1,
    HardwareHashNotCreated = 2,
}
