// Part of the Syncfusion Blazor stand-in (see the README): the toolbar settings of the rich text
// editor; the plain editor accepts them and shows no toolbar.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.RichTextEditor
{
    public enum ToolbarCommand
    {
        Bold, Italic, Underline, StrikeThrough, FontName, FontSize, FontColor, BackgroundColor, LowerCase, UpperCase,
        SuperScript, SubScript, Separator, Formats, Alignments, OrderedList, UnorderedList, Outdent, Indent, CreateLink,
        Image, CreateTable, ClearFormat, Print, SourceCode, FullScreen, Undo, Redo,
    }

    public enum TableToolbarCommand
    {
        TableHeader, TableRows, TableColumns, TableCell, Separator, BackgroundColor, TableRemove, TableCellVerticalAlign, Styles,
    }

    public class ToolbarItemModel
    {
        public ToolbarCommand Command { get; set; }
    }

    public class TableToolbarItemModel
    {
        public TableToolbarCommand Command { get; set; }
    }

    public class RichTextEditorToolbarSettings : ComponentBase
    {
        [Parameter] public List<ToolbarItemModel> Items { get; set; }
    }

    public class RichTextEditorQuickToolbarSettings : ComponentBase
    {
        [Parameter] public List<TableToolbarItemModel> Table { get; set; }
    }
}
