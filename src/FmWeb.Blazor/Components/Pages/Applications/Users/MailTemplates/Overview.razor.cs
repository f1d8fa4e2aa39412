/*
 * Renders a page that lists e-mail templates from the tenant database in two tabs and lets the
 * user edit, copy or delete each one. On initialization a tenant context is created and kept in a
 * field, then LoadMailTemplates fills two lists. Rows whose Bereich equals 10 go to the WebRes tab
 * and all others go to the Flottenmanager tab, each row projected to only the columns the list
 * shows. BuildRenderTree builds the layout by hand and hands each list, with a getter and setter
 * for its own search string, to BuildMailTemplateTable. Delete and copy first ask for confirmation
 * in a ReusableDialog and then reload the full row by Id; delete then reloads both lists, and copy
 * opens the editor for the new row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClientDb;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.MailTemplates
{
    /// <summary>
    /// Routed at /applications/mailTemplates/overview and rendered inside UserLayout;
    /// NavigationManager and GetNewTenantDbContext, used below, are inherited from the base class.
    /// </summary>
    [Layout(typeof(FmWeb.Blazor.Shared.Users.UserLayout))]
    [Route("/applications/mailTemplates/overview")]
    public class Overview : UserIdentityComponentBase
    {
        /// <summary>
        /// Inline SVG path markup used as the icon of the search field; the next three constants
        /// serve the same role for the edit, copy and delete buttons of each row.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
        private const string CopyIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M18,2H9C7.9,2,7,2.9,7,4v12c0,1.1,0.9,2,2,2h9c1.1,0,2-0.9,2-2V4C20,2.9,19.1,2,18,2z M18,16H9V4h9V16z M3,15v-2h2v2H3z M3,9.5h2v2H3V9.5z M10,20h2v2h-2V20z M3,18.5v-2h2v2H3z M5,22c-1.1,0-2-0.9-2-2h2V22z M8.5,22h-2v-2h2V22z M13.5,22L13.5,22l0-2h2 v0C15.5,21.1,14.6,22,13.5,22z M5,6L5,6l0,2H3v0C3,6.9,3.9,6,5,6z\"/>";
        private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

        /// <summary>
        /// Rows whose Bereich equals 10, shown on the WebRes tab; null until the first load
        /// finishes, and replaced by a new list on every LoadMailTemplates call.
        /// </summary>
        public List<EmailVorlagen> MailTemplatesWebRes { get; set; }
        /// <summary>
        /// Rows with any Bereich other than 10, shown on the Flottenmanager tab; filled by the same
        /// column projection as the WebRes list.
        /// </summary>
        public List<EmailVorlagen> MailTemplatesFlottenmanager { get; set; }
        
        /// <summary>
        /// Created once in OnInitializedAsync and reused by loading, deleting and copying for the
        /// whole life of the component.
        /// </summary>
        private Flottenmanager001Context _tenantDb { get; set; }
        private Syncfusion.Blazor.Grids.SfGrid<EmailVorlagen> SfGrid { get; set; }
        /// <summary>
        /// One selection field shared by both tables, so selecting a row in one tab replaces the
        /// selection passed to the other.
        /// </summary>
        private EmailVorlagen _selectedMailTemplate { get; set; } = null!;

        /// <summary>
        /// Used only to confirm a successful delete or copy.
        /// </summary>
        [Inject]
        private ISnackbar toast { get; set; }

        /// <summary>
        /// Shows the ReusableDialog confirmation before a delete or copy runs.
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; }

        /// <summary>
        /// Search text of the WebRes table, read and written only through the closures passed to
        /// BuildMailTemplateTable.
        /// </summary>
        private string searchStringWebResTemplates = "";
        /// <summary>
        /// Search text of the Flottenmanager table, kept apart so each tab filters independently.
        /// </summary>
        private string searchStringFlottenmanagementTemplates = "";

        /// <summary>
        /// Build the page layout
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h5);
            builder.AddAttribute(2, "Color", Color.Primary);
            builder.AddAttribute(3, "Class", "mb-4");
            // ChildContent is a RenderFragment lambda; each fragment gets its own builder, which
            // is why sequence numbers inside it start again at 0.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(0, "E-Mail Vorlagen")));
            builder.CloseComponent();

            // The grid uses sequence 5 because the heading above took 0 to 4 in the same builder.
            builder.OpenComponent<MudGrid>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(0);
                // xs 12 makes the single item span the full width of the grid.
                gridBuilder.AddAttribute(1, "xs", 12);
                gridBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudTabs>(0);
                    // Both panels are built in this one fragment, so the second panel continues at
                    // sequence 3 and every frame keeps a distinct, increasing number for the
                    // renderer's diff.
                    itemBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(tabsBuilder =>
                    {
                        // fleet management templates
                        tabsBuilder.OpenComponent<MudTabPanel>(0);
                        // The Flottenmanager panel is added first, so it is the tab shown when the
                        // page opens.
                        tabsBuilder.AddAttribute(1, "Text", "Flottenmanager");
                        // The getter and setter closures bind this table to
                        // searchStringFlottenmanagementTemplates, which lets one table builder
                        // serve both tabs with separate search texts.
                        tabsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(panelBuilder =>
                            BuildMailTemplateTable(panelBuilder, MailTemplatesFlottenmanager,
                                () => searchStringFlottenmanagementTemplates,
                                value => searchStringFlottenmanagementTemplates = value)));
                        tabsBuilder.CloseComponent();

                        // reservation templates
                        tabsBuilder.OpenComponent<MudTabPanel>(3);
                        tabsBuilder.AddAttribute(4, "Text", "WebRes");
                        // Same table as the first tab, built over the WebRes list and bound to its
                        // own search string.
                        tabsBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(panelBuilder =>
                            BuildMailTemplateTable(panelBuilder, MailTemplatesWebRes,
                                () => searchStringWebResTemplates,
                                value => searchStringWebResTemplates = value)));
                        tabsBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Build a table of mail templates with search, sorting and actions
        /// </summary>
        private void BuildMailTemplateTable(RenderTreeBuilder builder, List<EmailVorlagen> items, Func<string> getSearchString, Action<string> setSearchString)
        {
            // Items receives the list reference current at render time; after LoadMailTemplates
            // assigns new lists, the next render passes in the new ones.
            builder.OpenComponent<MudTable<EmailVorlagen>>(0);
            // Below the Md breakpoint the table switches to its stacked layout, where each cell
            // shows its DataLabel as a caption.
            builder.AddAttribute(1, "Breakpoint", Breakpoint.Md);
            builder.AddAttribute(2, "Items", items);
            builder.AddAttribute(3, "Hover", true);
            builder.AddAttribute(4, "Dense", true);
            builder.AddAttribute(5, "Striped", true);
            // Keeps a row when its subject contains the current search text, ignoring case; an
            // empty search string is contained in every subject, so all rows show. For example,
            // the search text "rech" keeps a row with the subject "Rechnung".
            builder.AddAttribute(6, "Filter", new Func<EmailVorlagen, bool>(x => x.Betreff.Contains(getSearchString(), StringComparison.OrdinalIgnoreCase)));
            builder.AddAttribute(7, "SelectedItem", _selectedMailTemplate);
            // Writes the clicked row into the shared field; because the callback's receiver is
            // this component, the component re-renders after the change.
            builder.AddAttribute(8, "SelectedItemChanged", EventCallback.Factory.Create<EmailVorlagen>(this, value => _selectedMailTemplate = value));

            // tool bar with title and search field
            builder.AddAttribute(9, "ToolBarContent", (RenderFragment)(toolBarBuilder =>
            {
                toolBarBuilder.OpenComponent<MudText>(0);
                toolBarBuilder.AddAttribute(1, "Typo", Typo.h6);
                toolBarBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "E-Mail Vorlagen")));
                toolBarBuilder.CloseComponent();

                // The spacer takes the free width so that the search field sits at the right end
                // of the toolbar.
                toolBarBuilder.OpenComponent<MudSpacer>(3);
                toolBarBuilder.CloseComponent();

                toolBarBuilder.OpenComponent<MudTextField<string>>(4);
                toolBarBuilder.AddAttribute(5, "Placeholder", "Suche");
                toolBarBuilder.AddAttribute(6, "Adornment", Adornment.Start);
                toolBarBuilder.AddAttribute(7, "AdornmentIcon", SearchIcon);
                toolBarBuilder.AddAttribute(8, "IconSize", Size.Medium);
                toolBarBuilder.AddAttribute(9, "Class", "mt-0");
                // Value and ValueChanged form a manual two-way binding: typing calls
                // setSearchString, the component re-renders, and the Filter lambda reads the new
                // text through getSearchString.
                toolBarBuilder.AddAttribute(10, "Value", getSearchString());
                toolBarBuilder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, setSearchString));
                toolBarBuilder.CloseComponent();
            }));

            // header
            builder.AddAttribute(10, "HeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTh>(0);
                headerBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(thBuilder =>
                {
                    thBuilder.OpenComponent<MudTableSortLabel<EmailVorlagen>>(0);
                    // The table opens sorted ascending by subject; clicking the label changes the
                    // sort direction.
                    thBuilder.AddAttribute(1, "InitialDirection", SortDirection.Ascending);
                    thBuilder.AddAttribute(2, "SortBy", new Func<EmailVorlagen, object>(x => x.Betreff));
                    thBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(0, "Betreff")));
                    thBuilder.CloseComponent();
                }));
                headerBuilder.CloseComponent();

                headerBuilder.OpenComponent<MudTh>(2);
                headerBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(0, "Aktionen")));
                headerBuilder.CloseComponent();
            }));

            // rows
            builder.AddAttribute(11, "RowTemplate", (RenderFragment<EmailVorlagen>)(context => rowBuilder =>
            {
                // RowTemplate receives the current row as context, and each button lambda below
                // captures that row, so every action targets its own template.
                rowBuilder.OpenComponent<MudTd>(0);
                rowBuilder.AddAttribute(1, "DataLabel", "Betreff");
                rowBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(0, context.Betreff)));
                rowBuilder.CloseComponent();

                rowBuilder.OpenComponent<MudTd>(3);
                rowBuilder.AddAttribute(4, "DataLabel", "Aktionen");
                rowBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(tdBuilder =>
                {
                    // edit
                    tdBuilder.OpenComponent<MudIconButton>(0);
                    tdBuilder.AddAttribute(1, "Icon", EditIcon);
                    // forceLoad true makes the browser load the edit page afresh instead of
                    // routing inside the running app.
                    tdBuilder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"/applications/mailTemplates/addOrEdit/{context.Id}", true)));
                    tdBuilder.AddAttribute(3, "Variant", Variant.Outlined);
                    tdBuilder.AddAttribute(4, "Color", Color.Primary);
                    tdBuilder.AddAttribute(5, "Size", Size.Medium);
                    tdBuilder.CloseComponent();

                    // copy
                    tdBuilder.OpenComponent<MudIconButton>(6);
                    tdBuilder.AddAttribute(7, "Icon", CopyIcon);
                    // Copy and delete receive the projected row, which lacks the body texts, so
                    // both methods reload the full row by Id before they use it.
                    tdBuilder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyMailTemplate(context)));
                    tdBuilder.AddAttribute(9, "Variant", Variant.Outlined);
                    tdBuilder.AddAttribute(10, "Color", Color.Primary);
                    tdBuilder.AddAttribute(11, "Size", Size.Medium);
                    tdBuilder.CloseComponent();

                    // delete
                    tdBuilder.OpenComponent<MudIconButton>(12);
                    tdBuilder.AddAttribute(13, "Icon", DeleteIcon);
                    tdBuilder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteMailTemplate(context)));
                    tdBuilder.AddAttribute(15, "Variant", Variant.Outlined);
                    tdBuilder.AddAttribute(16, "Color", Color.Error);
                    tdBuilder.AddAttribute(17, "Size", Size.Medium);
                    tdBuilder.CloseComponent();
                }));
                rowBuilder.CloseComponent();
            }));

            // pager
            builder.AddAttribute(12, "PagerContent", (RenderFragment)(pagerBuilder =>
            {
                // Pager with default settings, placed in the table's pager slot.
                pagerBuilder.OpenComponent<MudTablePager>(0);
                pagerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// On initialized async
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // call base function
            await base.OnInitializedAsync();
            
            // init tenant database context
            _tenantDb = GetNewTenantDbContext("Overview");
            
            // load mail templates
            await LoadMailTemplates();
        }
        
        /// <summary>
        /// load mail templates
        /// </summary>
        private async Task LoadMailTemplates()
        {
            // get the webres mail templates
            MailTemplatesWebRes = await _tenantDb.EmailVorlagens
                .Where(x => x.Bereich == 10)
                .Select(x => new EmailVorlagen
                {
                    Bereich = x.Bereich,
                    BereichName = x.BereichName,
                    Betreff = x.Betreff,
                    Format = x.Format,
                    Id = x.Id,
                    Typ = x.Typ
                })
                .ToListAsync();
            
            // get the flottenmanagement mail templates
            MailTemplatesFlottenmanager = await _tenantDb.EmailVorlagens
                .Where(x => x.Bereich != 10)
                .Select(x => new EmailVorlagen
                {
                    Bereich = x.Bereich,
                    BereichName = x.BereichName,
                    Betreff = x.Betreff,
                    Format = x.Format,
                    Id = x.Id,
                    Typ = x.Typ
                })
                .ToListAsync();
        }
        
        /// <summary>
        /// Delete mail template
        /// </summary>
        /// <param name="toDelete"></param>
        public async Task DeleteMailTemplate(EmailVorlagen toDelete)
        {
            // build parameters for dialog
            DialogParameters parameters = new DialogParameters();
            // Parameter keys use nameof on ReusableDialog's properties so they match its parameter
            // names. Only a result that is not canceled and whose Data casts to true deletes
            // anything. The row is then fetched again with FirstAsync, which throws if no template
            // with that Id exists, because the list row is a projection rather than the tracked
            // entity. After saving, both lists are reloaded so the table drops the deleted row.
            parameters.Add(nameof(ReusableDialog.ContentText), $"Soll die E-Mail Vorlage '{toDelete.Betreff}' wirklich gelöscht werden?");
            parameters.Add(nameof(ReusableDialog.ButtonText), "Ja");
            parameters.Add(nameof(ReusableDialog.Color), Color.Error);

            // build dialog
            var dialog = DialogService.Show<ReusableDialog>("Bestätigung", parameters);
            
            // get result
            var result = await dialog.Result;

            // check if action is canceled
            if (!result.Canceled)
            {
                // check the user is clicked delete
                if ((bool)result.Data)
                {
                    // get mail template
                    toDelete = await _tenantDb.EmailVorlagens
                        .FirstAsync(x => x.Id == toDelete.Id);
                    
                    // delete mail template
                    _tenantDb.EmailVorlagens.Remove(toDelete);
                    
                    // save changes
                    await _tenantDb.SaveChangesAsync();
                    
                    // show toast
                    toast.Add("Die E-Mail Vorlage wurde erfolgreich gelöscht", Severity.Success);
                    
                    // load mail templates
                    await LoadMailTemplates();
                }
            }
        }
        
        /// <summary>
        /// Copy mail template
        /// </summary>
        /// <param name="toCopy"></param>
        public async Task CopyMailTemplate(EmailVorlagen toCopy)
        {
            // build parameters for dialog
            DialogParameters parameters = new DialogParameters();
            
            // Same confirmation flow as delete, but with a primary-colored button. After a true
            // result the full row is reloaded so that Bodytext and Emailtext, which the list
            // projection leaves out, can be copied. Id is left unset, so the key comes from the
            // save, and the subject gains a suffix, for example "Rechnung" becomes "Rechnung -
            // Copy". toAdd.Id is read after SaveChangesAsync to open the editor for the new row
            // without forceLoad; the lists are not reloaded here.
            parameters.Add(nameof(ReusableDialog.ContentText), $"Soll die E-Mail Vorlage '{toCopy.Betreff}' wirklich kopiert werden?");
            parameters.Add(nameof(ReusableDialog.ButtonText), "Ja");
            parameters.Add(nameof(ReusableDialog.Color), Color.Primary);

            // build dialog
            var dialog = DialogService.Show<ReusableDialog>("Bestätigung", parameters);
            
            // get result
            var result = await dialog.Result;

            // check if action is canceled
            if (!result.Canceled)
            {
                // check the user is clicked copy
                if ((bool)result.Data)
                {
                    // get mail template
                    toCopy = await _tenantDb.EmailVorlagens
                        .FirstAsync(x => x.Id == toCopy.Id);
                    
                    // copy mail template
                    var toAdd = new EmailVorlagen()
                    {
                        Betreff = toCopy.Betreff + " - Copy",
                        Bodytext = toCopy.Bodytext,
                        Bereich = toCopy.Bereich,
                        BereichName = toCopy.BereichName,
                        Emailtext = toCopy.Emailtext,
                        Format = toCopy.Format,
                        Typ = toCopy.Typ
                    };
                    
                    // add mail template
                    _tenantDb.EmailVorlagens.Add(toAdd);
                    
                    // save changes
                    await _tenantDb.SaveChangesAsync();
                    
                    // show toast
                    toast.Add("Die E-Mail Vorlage wurde erfolgreich kopiert", Severity.Success);
                    
                    // navigate to add or edit page
                    NavigationManager.NavigateTo($"/applications/mailTemplates/addOrEdit/{toAdd.Id}");
                }
            }
        }
    }
}
