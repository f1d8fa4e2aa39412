/*
 * Blazor page for adding or editing one EmailVorlagen mail template in the tenant database.
 * OnInitializedAsync opens the tenant context and, for a nonzero MailTemplateId, loads that row
 * into MailTemplate. BuildRenderTree binds the subject field and rich text editor to MailTemplate
 * through ValueChanged callbacks, so edits live only in memory until Save. Save looks the stored
 * row up again by MailTemplate.Id, or adds a new one, copies subject and HTML body across, takes
 * plain text from the captured Editor, and commits. The editor must have rendered before Save
 * runs, because Save reads text through Editor.
 */
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using static MudBlazor.CategoryTypes;
using FmWeb.Blazor.Shared.Users;
using Syncfusion.Blazor.RichTextEditor;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.MailTemplates
{
    /// <summary>
    /// The int constraint means only integer ids match this route; an id of 0 is the add case, any
    /// other value loads an existing template.
    /// </summary>
    [Route("/applications/mailTemplates/addOrEdit/{mailTemplateId:int}"), Layout(typeof(UserLayout))]
    public class AddOrEdit : UserIdentityComponentBase
    {
        [Inject]
        private ISnackbar snackbar { get; set; } = null!;
        [Inject]
        private IDialogService dialogService { get; set; } = null!;

        [Parameter]
        public int MailTemplateId { get; set; }
        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree, so it holds nothing
        /// until the editor has rendered once; Save calls GetTextAsync on it.
        /// </summary>
        private SfRichTextEditor Editor { get; set; } = null!;
        /// <summary>
        /// Starts as an empty entity so the add case has an object to bind to; in the edit case
        /// OnInitializedAsync replaces it with the loaded row.
        /// </summary>
        public EmailVorlagen MailTemplate { get; set; } = new EmailVorlagen();

        /// <summary>
        /// List order is the main toolbar's button order, and each Separator entry splits the
        /// buttons into groups.
        /// </summary>
        private List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
        {
            new ToolbarItemModel(){ Command= ToolbarCommand.Bold},
            new ToolbarItemModel(){ Command= ToolbarCommand.Italic},
            new ToolbarItemModel(){ Command= ToolbarCommand.Underline},
            new ToolbarItemModel(){ Command= ToolbarCommand.StrikeThrough},
            new ToolbarItemModel(){ Command= ToolbarCommand.FontName},
            new ToolbarItemModel(){ Command= ToolbarCommand.FontSize},
            new ToolbarItemModel(){ Command= ToolbarCommand.FontColor},
            new ToolbarItemModel(){ Command= ToolbarCommand.BackgroundColor},
            new ToolbarItemModel(){ Command= ToolbarCommand.LowerCase},
            new ToolbarItemModel(){ Command= ToolbarCommand.UpperCase},
            new ToolbarItemModel(){ Command= ToolbarCommand.SuperScript},
            new ToolbarItemModel(){ Command= ToolbarCommand.SubScript},
            new ToolbarItemModel(){ Command= ToolbarCommand.Separator},
            new ToolbarItemModel(){ Command= ToolbarCommand.Formats},
            new ToolbarItemModel(){ Command= ToolbarCommand.Alignments},
            new ToolbarItemModel(){ Command= ToolbarCommand.OrderedList},
            new ToolbarItemModel(){ Command= ToolbarCommand.UnorderedList},
            new ToolbarItemModel(){ Command= ToolbarCommand.Outdent},
            new ToolbarItemModel(){ Command= ToolbarCommand.Indent},
            new ToolbarItemModel(){ Command= ToolbarCommand.Separator},
            new ToolbarItemModel(){ Command= ToolbarCommand.CreateLink},
            new ToolbarItemModel(){ Command= ToolbarCommand.Image},
            new ToolbarItemModel(){ Command= ToolbarCommand.CreateTable},
            new ToolbarItemModel(){ Command= ToolbarCommand.Separator},
            new ToolbarItemModel(){ Command= ToolbarCommand.ClearFormat},
            new ToolbarItemModel(){ Command= ToolbarCommand.Print},
            new ToolbarItemModel(){ Command= ToolbarCommand.SourceCode},
            new ToolbarItemModel(){ Command= ToolbarCommand.FullScreen},
            new ToolbarItemModel(){ Command= ToolbarCommand.Separator},
            new ToolbarItemModel(){ Command= ToolbarCommand.Undo},
            new ToolbarItemModel(){ Command= ToolbarCommand.Redo}
        };
        /// <summary>
        /// Items for the editor's table quick toolbar, passed to RichTextEditorQuickToolbarSettings
        /// below.
        /// </summary>
        private List<TableToolbarItemModel> TableQuickToolbarItems = new List<TableToolbarItemModel>()
        {
            new TableToolbarItemModel(){ Command= TableToolbarCommand.TableHeader},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.TableRows},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.TableColumns},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.TableCell},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.Separator},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.BackgroundColor},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.TableRemove},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.TableCellVerticalAlign},
            new TableToolbarItemModel(){ Command= TableToolbarCommand.Styles}
        };

        /// <summary>
        /// The render tree is built by hand, so each sequence number is a fixed literal that
        /// Blazor's diffing uses to match frames between renders; numbers must stay constant and
        /// must not be computed or reused.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h5);
            builder.AddAttribute(2, "Color", Color.Primary);
            builder.AddAttribute(3, "Class", "mb-4");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                // With MailTemplateId 0 the title reads "E-Mail Vorlage hinzufügen"; with Betreff
                // "Rechnung" in edit mode it reads "E-Mail Vorlage bearbeiten  | Rechnung", with
                // two spaces before the bar because both literals supply one.
                title.AddContent(5, MailTemplateId == 0
                    ? "E-Mail Vorlage hinzufügen"
                    : "E-Mail Vorlage bearbeiten " + (MailTemplate != null ? " | " + MailTemplate.Betreff : ""));
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(7);
            builder.AddAttribute(8, "Variant", Variant.Filled);
            builder.AddAttribute(9, "Color", Color.Primary);
            // Leaves the page without calling Save, so any edits not yet saved are dropped.
            builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo("/applications/mailTemplates/overview")));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(back => back.AddContent(12, "Zurück")));
            builder.CloseComponent();

            if (MailTemplate != null)
            {
                builder.OpenComponent<MudGrid>(13);
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(15);
                    grid.AddAttribute(16, "xs", 12);
                    grid.AddAttribute(17, "md", 12);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(19);
                    grid.AddAttribute(20, "xs", 12);
                    grid.AddAttribute(21, "md", 12);
                    grid.AddAttribute(22, "ChildContent", (RenderFragment)(subjectItem =>
                    {
                        subjectItem.OpenComponent<MudTextField<string>>(23);
                        subjectItem.AddAttribute(24, "Label", "Betreff");
                        subjectItem.AddAttribute(25, "Variant", Variant.Text);
                        // Value plus ValueChanged writes each change straight into
                        // MailTemplate.Betreff; nothing reaches the database until Save.
                        subjectItem.AddAttribute(26, "Value", MailTemplate.Betreff);
                        subjectItem.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MailTemplate.Betreff = value));
                        subjectItem.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(29);
                    grid.AddAttribute(30, "xs", 12);
                    grid.AddAttribute(31, "md", 12);
                    grid.AddAttribute(32, "ChildContent", (RenderFragment)(editorItem =>
                    {
                        editorItem.OpenComponent<SfRichTextEditor>(33);
                        editorItem.AddAttribute(34, "ShowCharCount", true);
                        editorItem.AddAttribute(35, "AutoSaveOnIdle", true);
                        editorItem.AddAttribute(36, "EnableHtmlEncode", true);
                        // Value, ValueChanged and ValueExpression together form the expanded form
                        // of a two-way @bind-Value; ValueExpression tells the editor which
                        // property it is bound to.
                        editorItem.AddAttribute(37, "Value", MailTemplate.Bodytext);
                        editorItem.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MailTemplate.Bodytext = value));
                        editorItem.AddAttribute(39, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => MailTemplate.Bodytext));
                        editorItem.AddAttribute(40, "ChildContent", (RenderFragment)(settings =>
                        {
                            settings.OpenComponent<RichTextEditorToolbarSettings>(41);
                            settings.AddAttribute(42, "Items", Tools);
                            settings.CloseComponent();

                            settings.OpenComponent<RichTextEditorQuickToolbarSettings>(44);
                            settings.AddAttribute(45, "Table", TableQuickToolbarItems);
                            settings.CloseComponent();
                        }));
                        // Runs on each render and stores the editor instance that Save later reads
                        // plain text from.
                        editorItem.AddComponentReferenceCapture(46, value => Editor = (SfRichTextEditor)value);
                        editorItem.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(48);
                    grid.AddAttribute(49, "xs", 12);
                    grid.AddAttribute(50, "md", 12);
                    grid.AddAttribute(51, "ChildContent", (RenderFragment)(saveItem =>
                    {
                        saveItem.OpenComponent<MudButton>(52);
                        saveItem.AddAttribute(53, "Class", "pa-2");
                        saveItem.AddAttribute(54, "Color", Color.Success);
                        saveItem.AddAttribute(55, "Variant", Variant.Filled);
                        saveItem.AddAttribute(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                        saveItem.AddAttribute(57, "ChildContent", (RenderFragment)(save => save.AddContent(58, "Speichern")));
                        saveItem.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The base initialization runs first, then a new tenant context is created; this page
        /// keeps it in TenantDb and uses it again in Save.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            TenantDb = GetNewTenantDbContext("AddOrEdit");

            if (MailTemplateId != 0)
            {
                // FirstAsync throws when no row has this Id, so an unknown id makes initialization
                // fail rather than falling back to the add case.
                var mailTemplate = await TenantDb.EmailVorlagens.FirstAsync(x => x.Id == MailTemplateId);
                MailTemplate = mailTemplate;
            }
        }

        /// <summary>
        /// Gets the row to write by querying MailTemplate.Id again; when nothing matches, as for a
        /// template that has not been stored yet, a new entity is created and added to the context.
        /// Field values are then copied onto that entity so the commit inserts or updates it.
        /// </summary>
        public async Task Save()
        {
            var originalMailTemplate = await TenantDb.EmailVorlagens.FirstOrDefaultAsync(x => x.Id == MailTemplate.Id);
            if (originalMailTemplate == null)
            {
                originalMailTemplate = new EmailVorlagen();
                TenantDb.EmailVorlagens.Add(originalMailTemplate);
            }

            originalMailTemplate.Betreff = MailTemplate.Betreff;
            originalMailTemplate.Bodytext = MailTemplate.Bodytext;
            // Bodytext holds the editor's markup, while Emailtext holds the text returned by the
            // editor, so both forms are stored together.
            originalMailTemplate.Emailtext = await Editor.GetTextAsync();

            await TenantDb.SaveChangesAsync();
            // A new template now has its Id, so the next Save updates it instead of adding a copy.
            MailTemplate.Id = originalMailTemplate.Id;
            // Reached only when SaveChangesAsync returned without throwing; a database error
            // leaves the page without this message.
            snackbar.Add("Die E-Mail Vorlage wurde erfolgreich gespeichert.", Severity.Success);
        }
        
        /// <summary>
        /// Navigates to the same overview route as the back button; nothing is saved first.
        /// </summary>
        public async Task GoToOverview()
        {
            NavigationManager.NavigateTo("/applications/mailTemplates/overview");
        }
    }
}
