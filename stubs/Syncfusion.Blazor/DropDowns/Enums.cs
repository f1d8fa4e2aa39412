// Part of the Syncfusion Blazor stand-in (see the README).
namespace Syncfusion.Blazor.DropDowns
{
    public enum FilterType
    {
        StartsWith,
        EndsWith,
        Contains,
    }

    /// <summary>Raised when the user picks another item.</summary>
    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }

        public TItem ItemData { get; set; }
    }

    /// <summary>Lets field settings reach their list without knowing its item type.</summary>
    public interface IFieldSettingsHost
    {
        void SetFields(string valueField, string textField);
    }
}
