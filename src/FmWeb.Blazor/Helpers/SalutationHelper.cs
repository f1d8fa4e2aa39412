/*
 * Builds a fresh array of salutation dropdown items on each call: a '-' entry with an empty value
 * first, then Herr and Frau, each using its text as its value.
 */
using FmWeb.Blazor.Models;

namespace FmWeb.Blazor.Helpers
{
    public static class SalutationHelper
    {
        public static DropdownStringValueSelectItem[] GetDropdownSelectItems()
        {
            return new DropdownStringValueSelectItem[]
            {
                new DropdownStringValueSelectItem() { DisplayText = "-", Value = "" },
                new DropdownStringValueSelectItem() { DisplayText = "Herr", Value = "Herr" },
                new DropdownStringValueSelectItem() { DisplayText = "Frau", Value = "Frau" }
            };
        }
    }
}
