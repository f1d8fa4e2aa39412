/*
 * Runs as a background service once an hour. On each pass it visits every tenant in the system
 * database's Mandantens table and sets the value 1753-01-01 00:00:00 to NULL in each nullable
 * datetime, smalldatetime and date column of that tenant's database. Each pass opens a fresh
 * system context and builds every tenant connection string from a template. After the tenants, it
 * writes a TaskLog entry for success or failure through the inherited Log helper.
 */
using ClientDb;
using Microsoft.EntityFrameworkCore;
using SystemDb;

namespace FmWeb.Blazor.Tasks.NullableDateTimeToNullDbConverter;

public class NullableDateTimeToNullDbConverter(IConfiguration configuration) : BaseTaskRunner
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            var optionsBuilder = new DbContextOptionsBuilder<FpSystemContext>();
            optionsBuilder.UseSqlServer(configuration.GetConnectionString("FpSystemContext"));
            using (var systemContext = new FpSystemContext(optionsBuilder.Options))
            {
                // A failing pass (a tenant database or an update) is logged; the next pass follows.
                try
                {
                    var mandanten = await systemContext.Mandantens.ToArrayAsync();
                    foreach (var mandant in mandanten)
                    {
                        var builder =
                            new DbContextOptionsBuilder<Flottenmanager001Context>();
                        // The tenant number is padded to three digits before it fills the
                        // template, so Nr 7 gives "007". A null Nr throws here and ends the pass
                        // for all remaining tenants.
                        builder.UseSqlServer(string.Format(configuration.GetConnectionString("TenantContextTemplate")!,
                            mandant.Nr!.Value.ToString("000")));
                        using (var tenantDb = new Flottenmanager001Context(builder.Options))
                        {
                            // The cursor builds one UPDATE per matching column, with QUOTENAME
                            // bracketing the names, and runs each one through EXEC. 1753-01-01 is
                            // the lowest value SQL Server's datetime type can hold.
                            await tenantDb.Database.ExecuteSqlRawAsync(@"DECLARE	curr CURSOR FOR
                                                SELECT  'UPDATE ' + QUOTENAME(table_name) + ' SET ' + QUOTENAME(column_name) + ' = null WHERE ' + QUOTENAME(column_name) + ' = ''1753-01-01 00:00:00.000'''
                                                FROM    information_schema.columns
                                                WHERE   data_type IN('datetime', 'smalldatetime', 'date') and IS_NULLABLE = 'YES'
                                        DECLARE @SQL VARCHAR(8000)
                                        OPEN curr
                                        FETCH   NEXT
                                        FROM    curr
                                        INTO    @SQL
                                        WHILE @@FETCH_STATUS = 0
                                            BEGIN
                                                EXEC(@SQL)
                                                FETCH   NEXT
                                                FROM    curr
                                                INTO    @SQL
                                            END
                                        CLOSE curr
                                        DEALLOCATE curr");
                        }
                    }

                    // Reached only when every tenant finished without error.
                    await Log(systemContext, Core.Enums.LogLevel.Information, "NullableDateTimeToNullDbConverter complete",
                        "");
                }
                catch (Exception ex)
                {
                    await Log(systemContext, Core.Enums.LogLevel.Failure, ex.Message, ex.StackTrace);
                }


                // Runs inside the using block, so the system context stays open through the wait.
                // Because the delay is outside the try, a cancellation here throws out of
                // ExecuteAsync instead of being logged.
                await Task.Delay(TimeSpan.FromMinutes(60), stoppingToken);
            }
        }
    }
}
