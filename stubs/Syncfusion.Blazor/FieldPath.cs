// Part of the Syncfusion Blazor stand-in (see the README): reads values by a property path such
// as "Fuhrpark.Knummer", the way the components' field settings name them.
using System.Globalization;

namespace Syncfusion.Blazor
{
    public static class FieldPath
    {
        public static object Get(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return item;
            }
            foreach (var name in path.Split('.'))
            {
                if (item == null)
                {
                    return null;
                }
                var property = item.GetType().GetProperty(name);
                if (property == null)
                {
                    return null;
                }
                item = property.GetValue(item);
            }
            return item;
        }

        public static string Text(object item, string path, string format = null)
        {
            var value = Get(item, path);
            if (value is IFormattable formattable && !string.IsNullOrEmpty(format))
            {
                return formattable.ToString(format, CultureInfo.CurrentCulture);
            }
            return value?.ToString() ?? "";
        }

        /// <summary>Writes text into the property at the path, converted to the property's type.</summary>
        public static void Set(object item, string path, string text)
        {
            var names = path.Split('.');
            item = Get(item, string.Join('.', names[..^1]));
            var property = item?.GetType().GetProperty(names[^1]);
            if (property == null)
            {
                return;
            }
            var target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object value = string.IsNullOrEmpty(text) && target != typeof(string) ? null : Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
            property.SetValue(item, value);
        }

        /// <summary>Converts a field value to T (int to int?, short to int, text to number ...).</summary>
        public static T ConvertTo<T>(object value)
        {
            if (value == null || value is string s && s.Length == 0 && typeof(T) != typeof(string))
            {
                return default;
            }
            if (value is T typed)
            {
                return typed;
            }
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }
    }
}
