/*
 * Runs a background loop that sends queued e-mails for selected tenants over SMTP. Each pass
 * builds a new system database context and reads the MailTaskSettings JSON from its configuration
 * table. When enabled, it opens each listed tenant's database, sends the mails with Status 0, and
 * marks each one 1 after sending or 2 after a failure. CreateMailFromModel reads the sender from
 * the loaded settings, so it depends on ExecuteAsync having filled them first. An error in one
 * mail is logged on that row; an error anywhere else ends the pass, is logged, and the loop tries
 * again after a pause.
 */
using ClientDb;
using FmWeb.Core.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System.Net;
using System.Net.Mail;
using System.Text;
using SystemDb;

namespace FmWeb.Blazor.Tasks.Mail;

public class MailTask : BaseTaskRunner
{
    /// <summary>
    /// Replaced at the start of every pass after the previous instance is disposed, and also used
    /// for the log calls.
    /// </summary>
    private FpSystemContext systemContext;
    private readonly IConfiguration configuration;

    public MailTask(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    private MailTaskSettings? taskSetting;

    protected async override Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                var builder = new DbContextOptionsBuilder<FpSystemContext>();
                builder.UseSqlServer(this.configuration.GetConnectionString(nameof(FpSystemContext)));
                this.systemContext?.Dispose();
                this.systemContext = new FpSystemContext(builder.Options);

                // These defaults apply when no "MailTaskSettings" row exists, and their empty
                // tenant list leaves the loop below nothing to iterate.
                this.taskSetting = new MailTaskSettings();
                this.taskSetting.SendMailForTenantIds = new int[] { };

                var systemSetting = await this.systemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "MailTaskSettings");
                if (systemSetting != null)
                {
                    this.taskSetting = JsonConvert.DeserializeObject<MailTaskSettings>(systemSetting.Value);
                    // The JSON may leave out the tenant list; an empty array keeps the foreach
                    // from failing on null.
                    if (this.taskSetting.SendMailForTenantIds == null)
                    {
                        this.taskSetting.SendMailForTenantIds = new int[] { };
                    }
                }

                if (this.taskSetting.IsEnabled)
                {
                    foreach (var tenantId in this.taskSetting.SendMailForTenantIds)
                    {
                        // FirstAsync throws when no tenant has this number, which sends the whole
                        // pass into the outer catch and skips the remaining tenants.
                        var mandant = await this.systemContext.Mandantens.FirstAsync(x => x.Kartnr == tenantId);
                        var tenantOptionsBuilder = new DbContextOptionsBuilder<Flottenmanager001Context>();
                        // The tenant number is formatted with three digits before it goes into the
                        // template, so Nr 7 becomes "007".
                        tenantOptionsBuilder.UseSqlServer(string.Format(this.configuration.GetConnectionString("TenantContextTemplate"), mandant.Nr.Value.ToString("000")));

                        using (var flottenmanager001Context = new Flottenmanager001Context(tenantOptionsBuilder.Options))
                        {
                            // Only Status 0 rows are fetched, so rows set to 1 or 2 below are not
                            // fetched again.
                            var mails = await flottenmanager001Context.Emails.Where(x => x.Status == 0).ToArrayAsync();
                            if (mails.Length > 0)
                            {
                                // The client is created only when this tenant has mails to send,
                                // and it is disposed after the batch.
                                var smtpClient = new SmtpClient();
                                smtpClient.Host = this.taskSetting.SmtpServer;
                                smtpClient.Port = this.taskSetting.SmtpPort;
                                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                                smtpClient.UseDefaultCredentials = false;
                                smtpClient.EnableSsl = this.taskSetting.UseSsl;
                                smtpClient.Timeout = int.MaxValue;

                                using (smtpClient)
                                {
                                    if (string.IsNullOrWhiteSpace(this.taskSetting.Domain))
                                    {
                                        smtpClient.Credentials = new NetworkCredential(this.taskSetting.SmtpUser, this.taskSetting.SmtpPassword);
                                    }
                                    else
                                    {
                                        smtpClient.Credentials = new NetworkCredential(this.taskSetting.SmtpUser, this.taskSetting.SmtpPassword, this.taskSetting.Domain);
                                    }

                                    foreach (var mailModel in mails)
                                    {
                                        try
                                        {
                                            var mm = this.CreateMailFromModel(mailModel);

                                            if (mailModel.Dokument != null && mailModel.Dokument.Length > 0)
                                            {
                                                // Send runs inside this using so that the stream
                                                // behind the attachment is still open while the
                                                // message is written; this branch also saves right
                                                // after each send.
                                                using (var ms = new MemoryStream(mailModel.Dokument))
                                                {
                                                    mm.Attachments.Add(new Attachment(ms, mailModel.Dateianlage));

                                                    smtpClient.Send(mm);
                                                    mailModel.Status = 1;
                                                    await flottenmanager001Context.SaveChangesAsync();
                                                }
                                            }
                                            else
                                            {
                                                // A row without an attachment is saved only by the
                                                // batch save after the loop.
                                                smtpClient.Send(mm);
                                                mailModel.Status = 1;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failed mail is logged under its subject and saved
                                            // as Status 2 at once, then the loop moves on to the
                                            // next mail.
                                            await this.Log(this.systemContext, LogLevel.Error, "Mail nicht versendet: " + mailModel.Betreff, ex.Message);

                                            mailModel.Status = 2;
                                            await flottenmanager001Context.SaveChangesAsync();
                                        }
                                    }

                                    // do the saving
                                    await flottenmanager001Context.SaveChangesAsync();
                                }
                            }
                        }
                    }

                    await this.Log(this.systemContext, LogLevel.Info, "MailTask complete", "");

                    // The configured wait, in minutes, follows only enabled passes, and the token
                    // cuts it short at shutdown.
                    await Task.Delay(TimeSpan.FromMinutes(this.taskSetting.WaitFor), stoppingToken);
                }
            }
            // A shutdown during the wait ends the task and is no failure.
            catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
            {
                await this.Log(this.systemContext, LogLevel.Error, ex.Message, ex.StackTrace);
            }

            // This 10-second pause follows every pass, including disabled and failed ones.
            await Task.Delay(10 * 1000, stoppingToken);
        }
    }

    /// <summary>
    /// The sender is SmtpUser from the loaded settings. The address string is split on semicolons
    /// with empty parts dropped, so "a@x;;b@y" makes a@x the constructor recipient and adds b@y
    /// afterwards. An empty list makes First throw, and the caller then records the mail as failed.
    /// </summary>
    public System.Net.Mail.MailMessage CreateMailFromModel(Email mail)
    {
        var addresses = mail.Mailadresse.Split(";", StringSplitOptions.RemoveEmptyEntries);

        var msg = new System.Net.Mail.MailMessage(this.taskSetting.SmtpUser, addresses.First())
        {
            Subject = mail.Betreff,
            Body = mail.Nachricht,
            BodyEncoding = Encoding.UTF8,
            IsBodyHtml = true
        };

        foreach (var address in addresses.Skip(1))
        {
            msg.To.Add(address);
        }

        return msg;
    }
}
