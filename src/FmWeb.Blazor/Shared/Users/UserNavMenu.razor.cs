/*
 * Holds the display name that the user navigation menu takes from its parent.
 */
using Microsoft.AspNetCore.Components;

namespace FmWeb.Blazor.Shared.Users;

public partial class UserNavMenu : ComponentBase
{
    [Parameter] 
    public string? DisplayName { get; set; } = "";
}
