/*
 * Base class for hosted background tasks, giving them a Log helper that records a TaskLog row in
 * the system database.
 */
using SystemDb;

namespace FmWeb.Blazor.Tasks;

public abstract class BaseTaskRunner : BackgroundService
{
    public async Task Log(
        FpSystemContext fPSystemContext,
        Core.Enums.LogLevel logLevel,
        string message,
        string details)
    {
        var entity = new TaskLog
        {
            CreatedOn = DateTime.Now,
            Level = (int)logLevel,
            Message = message,
            StackTrace = details
        };
        // Saving at once also flushes any other changes the caller left tracked on this context.
        await fPSystemContext.AddAsync(entity);
        await fPSystemContext.SaveChangesAsync();
    }
}
