// Microsoft.Extensions.Logging.LogLevel (an implicit using) has the same name; the tasks mean this one.
global using LogLevel = FmWeb.Core.Enums.LogLevel;

namespace FmWeb.Core.Enums;

/// <summary>
/// Level of a background task's log row, stored as int in TaskLogs.Level.
/// </summary>
public enum LogLevel
{
    Debug = 0,
    Info = 1,
    Information = Info,
    Complete = 2,
    Error = 3,
    Failure = Error,
}
