// Part of the Syncfusion Blazor stand-in (see the README).
namespace Syncfusion.Blazor.Inputs
{
    public enum FloatLabelType
    {
        Never,
        Always,
        Auto,
    }

    public enum InputType
    {
        Text,
        Password,
    }
}
