/*
 * Tests the e-mail template list and editor. The constructor seeds template 1 through
 * Seed.Template, with area 10 and the subject Vorlage 1. It adds template 2 directly with area 1.
 * The list shows the two areas on separate tabs. The tests copy, delete, edit and add templates
 * and check the stored rows through NewTenantDb(1).
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.MailTemplates;
using Xunit;

namespace FmWeb.Tests;

public class MailTemplateTests : TestHost
{
    public MailTemplateTests()
    {
        Seed.Template(TenantDb, 1, "<p>Hallo {fahrername}</p>");
        TenantDb.EmailVorlagens.Add(new EmailVorlagen { Id = 2, Bereich = 1, Betreff = "TÜV fällig", Bodytext = "<p>{kennzeichen}</p>" });
        TenantDb.SaveChanges();
    }

    [Fact]
    public async Task Template_list_shows_the_areas_copies_and_deletes_after_confirmation()
    {
        var page = await SignInUserAndOpen<Overview>();
        // The first tab lists area 1, so TÜV fällig shows there. Template 1 (area 10) appears only
        // on the WebRes tab.
        page.WaitForAssertion(() => Assert.Equal("TÜV fällig", page.Find("tbody td").TextContent));
        Assert.Equal("E-Mail Vorlagen", page.Find("h5").TextContent);
        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "WebRes");
        page.WaitForAssertion(() => Assert.Equal("Vorlage 1", page.Find("tbody td").TextContent));

        // On each row, button 1 copies the template and button 2 deletes it.
        await ClickOn(page, "tbody button", b => b == page.FindAll("tbody button")[1]);
        page.WaitForAssertion(() => Assert.Contains("Soll die E-Mail Vorlage 'Vorlage 1' wirklich kopiert werden?", page.Markup));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Ja");
        // The copy takes the next id, 3, and the page moves to its editor.
        page.WaitForAssertion(() => Assert.StartsWith("/applications/mailTemplates/addOrEdit/3", Path));
        var copy = NewTenantDb(1).EmailVorlagens.Find(3);
        // The copy adds " - Copy" to the subject and keeps the body and area 10.
        Assert.Equal(("Vorlage 1 - Copy", "<p>Hallo {fahrername}</p>", 10), (copy.Betreff, copy.Bodytext, copy.Bereich.Value));

        await ClickOn(page, "tbody button", b => b == page.FindAll("tbody button")[2]);
        page.WaitForAssertion(() => Assert.Contains("Soll die E-Mail Vorlage 'Vorlage 1' wirklich gelöscht werden?", page.Markup));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Ja");
        page.WaitForAssertion(() => Assert.Null(NewTenantDb(1).EmailVorlagens.Find(1)));
        // Once template 1 is deleted, its copy is the first row on the WebRes tab.
        page.WaitForAssertion(() => Assert.Equal("Vorlage 1 - Copy", page.Find("tbody td").TextContent));
    }

    [Fact]
    public async Task Template_subject_and_body_with_text_marks_are_saved_and_a_new_one_only_once()
    {
        var page = await SignInUserAndOpen<AddOrEdit>(("MailTemplateId", 1));
        page.WaitForAssertion(() => Assert.Contains("Vorlage 1", page.Find("h5").TextContent));
        page.Find(".mud-input-control input").Change("Anfrage");
        // The body holds bold markup and an escaped ampersand, to test the plain text form.
        page.Find("textarea.sf-richtext").Change("<p>Hallo <b>{fahrername}</b> &amp; {kennzeichen}</p>");
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Equal("Anfrage", NewTenantDb(1).EmailVorlagens.Find(1).Betreff));
        var saved = NewTenantDb(1).EmailVorlagens.Find(1);
        // Bodytext is stored as entered. Emailtext holds the text with the tags removed and &amp;
        // turned into &.
        Assert.Equal(("<p>Hallo <b>{fahrername}</b> &amp; {kennzeichen}</p>", "Hallo {fahrername} & {kennzeichen}"), (saved.Bodytext, saved.Emailtext));

        var added = await SignInUserAndOpen<AddOrEdit>(("MailTemplateId", 0));
        added.WaitForAssertion(() => Assert.Equal("E-Mail Vorlage hinzufügen", added.Find("h5").TextContent));
        added.Find(".mud-input-control input").Change("Neu");
        await ClickOn(added, "button", b => b.TextContent == "Speichern");
        added.WaitForAssertion(() => Assert.NotNull(NewTenantDb(1).EmailVorlagens.SingleOrDefault(t => t.Betreff == "Neu")));
        // A second save on the same form must update the template it has just created and not
        // insert another.
        added.Find(".mud-input-control input").Change("Neu 2");
        await ClickOn(added, "button", b => b.TextContent == "Speichern");
        // Ids 1 and 2 are the seeded templates, so exactly one row above them, named Neu 2, proves
        // this.
        added.WaitForAssertion(() => Assert.Equal(new[] { "Neu 2" }, NewTenantDb(1).EmailVorlagens.Where(t => t.Id > 2).Select(t => t.Betreff)));
    }
}
