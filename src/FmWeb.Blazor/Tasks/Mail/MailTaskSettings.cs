/*
 * Holds the SMTP connection settings and the tenant numbers that MailTask reads as JSON from the
 * system configuration.
 */
namespace FmWeb.Blazor.Tasks.Mail;

public class MailTaskSettings : BaseTaskSettings
{
    public string SmtpServer { get; set; }

    public string SmtpUser { get; set; }

    public string SmtpPassword { get; set; }

    public int SmtpPort { get; set; }

    public bool UseSsl { get; set; }

    public string Domain { get; set; }

    public int[] SendMailForTenantIds { get; set; }
}
