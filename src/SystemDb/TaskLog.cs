/*
 * Holds one log entry: an integer level, message text, stack trace and creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SystemDb;

public class TaskLog
{
    public int Id { get; set; }
    public int Level { get; set; }
    public string Message { get; set; }
    public string StackTrace { get; set; }
    public DateTime CreatedOn { get; set; }
}
