namespace FmWeb.Blazor.Models
{
    /// <summary>
    /// One entry of a drop-down list whose value is text; the lists map their fields by the names
    /// "Value" and "DisplayText".
    /// </summary>
    public class DropdownStringValueSelectItem
    {
        public string DisplayText { get; set; }

        public string Value { get; set; }
    }
}
