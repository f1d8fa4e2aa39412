/*
 * A Blazor page that loads a settings object from the system database, shows a checkbox bound to
 * its one flag plus a save button, and on save stores the whole object as JSON in a key/value
 * configuration table. OnInitializedAsync fills FmSettings through SettingsHelper, and until that
 * value is non-null only the heading is rendered. The checkbox writes straight into the loaded
 * object, so nothing reaches the database until Save runs, replaces the stored row and shows a
 * toast.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared.Users;
using MudBlazor;
using SystemDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Syncfusion.Blazor.Buttons;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Systemconfiguration;

[Layout(typeof(UserLayout))]
[Route("/applications/settings/webSystem")]
public class EditFmSettings : UserIdentityComponentBase
{
    [Inject]
    private IToast Toast { get; set; }
    
    [Inject]
    private FpSystemContext FpSystemContext { get; set; }
    
    [Inject]
    private IConfiguration Configuration { get; set; }
    
    
    /// <summary>
    /// Holds the state shared by rendering and Save. It is null until initialization finishes,
    /// which hides the grid.
    /// </summary>
    public FmSettings FmSettings { get; set; }

    /// <summary>
    /// The sequence numbers are fixed literals that Blazor uses to match frames between renders, so
    /// they must not be computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h5);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "Class", "mb-4");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(5, "Einstellungen");
        }));
        builder.CloseComponent();

        if (FmSettings != null)
        {
            builder.OpenComponent<MudGrid>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(8);
                gridBuilder.AddComponentParameter(9, "xs", 12);
                gridBuilder.AddComponentParameter(10, "sm", 12);
                gridBuilder.AddComponentParameter(11, "md", 12);
                gridBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<SfCheckBox<bool>>(13);
                    itemBuilder.AddComponentParameter(14, "Label", "Zeige dem Benutzer nur Standort-bezogene Daten an?");
                    itemBuilder.AddComponentParameter(15, "Checked", FmSettings.ShowOnlyAllowedDataToUser);
                    // Together with Checked and CheckedExpression, this is what two-way binding of
                    // Checked expands to. Because the callback is created with this as its
                    // receiver, the page re-renders after each change.
                    itemBuilder.AddComponentParameter(16, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(this, value => FmSettings.ShowOnlyAllowedDataToUser = value));
                    itemBuilder.AddComponentParameter(17, "CheckedExpression",
                        (Expression<Func<bool>>)(() => FmSettings.ShowOnlyAllowedDataToUser));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(18, "\r\n        ");
                gridBuilder.OpenComponent<MudItem>(19);
                gridBuilder.AddComponentParameter(20, "xs", 12);
                gridBuilder.AddComponentParameter(21, "sm", 12);
                gridBuilder.AddComponentParameter(22, "md", 12);
                gridBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudButton>(24);
                    itemBuilder.AddComponentParameter(25, "Class", "my-2 pa-2");
                    itemBuilder.AddComponentParameter(26, "Color", Color.Primary);
                    itemBuilder.AddComponentParameter(27, "Variant", Variant.Filled);
                    // Save becomes the click handler, and the page re-renders once its task
                    // completes.
                    itemBuilder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                    itemBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(30, "Speichern");
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The first render can happen while this await is still pending, which is why
        // BuildRenderTree checks for null.
        FmSettings = await SettingsHelper.GetFmSettings(FpSystemContext);
        
    }

    public async Task Save()
    {
        // The same key is used both to find the old row and to insert the new one, so the two must
        // match for the replacement to work.
        var key = "FmSettings";
        // The delete and the insert are two saves in one transaction; if the insert fails, the
        // settings row stays.
        await using var transaction = await FpSystemContext.Database.BeginTransactionAsync();

        // Any existing row with this key is deleted before the new one is added, so the store
        // keeps a single "FmSettings" row instead of updating it in place.
        if (await FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == key) is { } konfiguration)
        {
            FpSystemContext.Konfigurations.Remove(konfiguration);
            await FpSystemContext.SaveChangesAsync();
        }


        // Value is the entire FmSettings object serialized with Newtonsoft.Json, and Geaendert is
        // stamped in UTC.
        await FpSystemContext.Konfigurations.AddAsync(new Konfiguration()
            { Key = key, Value = JsonConvert.SerializeObject(FmSettings), Geaendert = DateTime.UtcNow });
        
        
        await FpSystemContext.SaveChangesAsync();
        // Committing only after both saves keeps the delete and the insert atomic. If anything
        // throws before this line, the await using disposes the transaction without committing it.
        await transaction.CommitAsync();
        
        // The toast is reached only when every step succeeded. Exceptions propagate out of Save
        // without any message being shown to the user.
        Toast.ShowSuccess("Die Einstellungen wurden erfolgreich gespeichert..");
        
        
    }

}
