namespace FmWeb.Blazor.Models
{
    /// <summary>
    /// One entry of a drop-down list; the lists map their fields by the names "Value" and
    /// "DisplayText".
    /// </summary>
    public class DropdownSelectItem
    {
        public string DisplayText { get; set; }

        public int Value { get; set; }
    }
}
