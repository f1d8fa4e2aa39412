/*
 * Settings for one background task: an enable switch and a wait value.
 */
namespace FmWeb.Blazor.Tasks;

public class BaseTaskSettings
{
    public bool IsEnabled { get; set; }

    public int WaitFor { get; set; }
}
