// Part of the Syncfusion Blazor stand-in (see the README): the checks a grid column applies to an edited value.
namespace Syncfusion.Blazor.Data
{
    public class ValidationRules
    {
        public bool Required { get; set; }

        public bool Number { get; set; }

        /// <summary>Messages by rule name ("required", "number"), replacing the default texts.</summary>
        public IDictionary<string, object> Messages { get; set; }

        /// <summary>Returns the message of the first rule the text breaks, or null.</summary>
        public string Check(string text)
        {
            if (Required && string.IsNullOrWhiteSpace(text))
            {
                return Message("required", "Das Feld ist eine Pflichtangabe.");
            }
            if (Number && !string.IsNullOrWhiteSpace(text) && !double.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out _))
            {
                return Message("number", "Bitte eine Zahl eingeben.");
            }
            return null;
        }

        private string Message(string rule, string fallback) => Messages != null && Messages.TryGetValue(rule, out var text) ? text?.ToString() : fallback;
    }
}
