/*
 * Runs a cleanup loop on its own system database context for each pass. Each pass deletes task log
 * rows older than the configured number of days, logs completion and waits a day. A failure is
 * logged, and the loop retries after ten seconds. CreateMailFromModel builds a mail message from
 * an email record, using taskSetting.SmtpUser as the sender.
 */
using ClientDb;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Tasks.Mail;
using FmWeb.Core.Enums;
using FmWeb.Core.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Net.Mail;
using System.Text;

namespace FmWeb.Blazor.Tasks.BackgroundTaskCleanUp
{
    public class BackgroundTaskCleanUp : BaseTaskRunner
    {
        private SystemDb.FpSystemContext systemContext;
        private readonly IConfiguration configuration;

        MailTaskSettings taskSetting;

        public BackgroundTaskCleanUp(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var optionsBuilder = new DbContextOptionsBuilder<SystemDb.FpSystemContext>();
                optionsBuilder.UseSqlServer(configuration.GetConnectionString("FpSystemContext"));
                await using var dbContext = new SystemDb.FpSystemContext(optionsBuilder.Options);
                try
                {
                    // The interpolated value becomes a query parameter. With RemoveLogsAfterDays
                    // at 30, rows created more than 30 days before today are removed. A missing
                    // setting reads as 0.
                    await dbContext.Database.ExecuteSqlAsync($"DELETE FROM TaskLogs WHERE CreatedOn < DATE_SUB(CURRENT_DATE, INTERVAL {configuration.GetValue<int>("RemoveLogsAfterDays")} DAY)", cancellationToken: stoppingToken);
                    await Log(dbContext, LogLevel.Complete, "BackgroundTaskCleanUp complete", "");
                    // Logs are kept for whole days, so one pass a day is enough.
                    await Task.Delay(TimeSpan.FromDays(1), stoppingToken);
                }
                // A shutdown during the wait ends the task and is no failure.
                catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
                {
                    await Log(dbContext, LogLevel.Failure, ex.Message, ex.StackTrace);
                }
                // Cancellation here throws out of the loop, so a shutdown ends the task.
                await Task.Delay(10000, stoppingToken);
            }
        }
        public MailMessage CreateMailFromModel(ClientDb.Email mail)
        {
            // "a@x;b@y;" yields two addresses. The first is passed to the constructor and the rest
            // are added below. An empty list makes First throw.
            var addresses = mail.Mailadresse.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            var mailmessage = new MailMessage(taskSetting.SmtpUser, addresses.First())
            {
                Subject = mail.Betreff,
                Body = mail.Nachricht,
                BodyEncoding = Encoding.UTF8,
                IsBodyHtml=true
            };
            foreach (var address in addresses.Skip(1))
            {
                mailmessage.To.Add(address);
            }
            return mailmessage;
        }
    }
}
