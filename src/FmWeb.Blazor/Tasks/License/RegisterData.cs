/*
 * Carries a registration row's values between the license task's methods and serves as the JSON
 * body posted to the license portal. Registration responses are also copied into its contact
 * fields.
 */
namespace FmWeb.Blazor.Tasks.License;

public class RegisterData
{
    public string Kundennummer { get; set; }

    public string AktivierungsKey { get; set; }

    public string HardwareHash { get; set; }

    public string MainHash { get; set; }

    public bool DoRegister { get; set; }

    public bool IsActive { get; set; }

    public int LizenzStatus { get; set; }

    public DateTime DateTime { get; set; }
    
    public string Company { get; set; }

    public string Name2 { get; set; }

    public string Street { get; set; }

    public string Zip { get; set; }

    public string City { get; set; }

    public string Phone { get; set; }

    public string Fax { get; set; }

    public string Ansprechpartner { get; set; }

    public string EMailAddress { get; set; }

    /// <summary>
    /// Set true unless the row's Hwh flag is explicitly true.
    /// </summary>
    public bool CheckHardwareHash { get; set; }
    
    public string BenutzerNr { get; set; }

    public DateTime Datum { get; set; }
}
