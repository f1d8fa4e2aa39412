/*
 * Declares a component in FmWeb.Blazor.Components that renders nothing. Its using directives bring
 * in component, authorization, forms, routing, virtualization and JS interop namespaces.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;

namespace FmWeb.Blazor.Components;

public class _Imports : ComponentBase
{
    /// <summary>
    /// The body is empty, so rendering adds no content.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }
}
