/*
 * Declares a routable Blazor page at /applications/drivers/addOrEdit/{driverId}, rendered inside
 * UserLayout and built on UserIdentityComponentBase. The :int constraint means the route matches
 * only when the last path segment parses as an integer. Its fields hold dropdown choices for cost
 * centres and locations plus a tab control.
 */
using BlazorDownloadFile;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared.Base;
using FmWeb.Blazor.Shared.Models.AdminOverrides;
using FmWeb.Blazor.Shared.Models.CommonComponents;
using FmWeb.Blazor.Shared.Models.Control;
using FmWeb.Blazor.Shared.Models.Vehicles;
using FmWeb.Blazor.Shared.Users;
using FmWeb.Models.Models.Communication;
using FmWeb.Models.Models.DBModels;
using FmWeb.Models.Models.DBModels.Client;
using FmWeb.Models.Models.DBModels.System;
using FmWeb.Models.Models.Documents;
using FmWeb.Models.Models.Events;
using FmWeb.Models.Models.Issues;
using FmWeb.Models.Models.Service;
using FmWeb.Shared.Services.Interfaces;
using FmWeb.Shared.Services.VehicleData.Interfaces;
using FmWeb.Utils;
using FmWeb.Utils.Extensions;
using FmWeb.Utils.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Newtonsoft.Json;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.TreeGrid;
using static FmWeb.Models.Models.DBModels.AccountInfo;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Drivers;

[Layout(typeof(UserLayout))]
[Route("/applications/drivers/addOrEdit/{driverId:int}")]
public partial class AddOrEdit : UserIdentityComponentBase
{
    /// <summary>
    /// Choices for cost centre selection. As an array field with no initializer, it stays null
    /// until assigned, so any reader must allow for null.
    /// </summary>
    public DropdownSelectItem[] CostCentresDropdownValues;
    /// <summary>
    /// Location choices, with the same null-until-assigned rule as the cost centre list.
    /// </summary>
    public DropdownSelectItem[] LocationDropdownValues;
    /// <summary>
    /// Holds a MudTabs component instance, which is null by default until something sets it.
    /// </summary>
    public MudTabs tabs;
}
