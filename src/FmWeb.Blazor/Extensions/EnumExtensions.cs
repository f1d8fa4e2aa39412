/*
 * Reads the text of the [Description] attribute on an enum value's member by reflection, and
 * returns an empty string when the member has none.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace FmWeb.Blazor.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum enumValue)
        {
            return enumValue.GetType()
                        .GetMember(enumValue.ToString())
                        .First()
                        .GetCustomAttribute<DescriptionAttribute>()?.Description ?? String.Empty;
        }
    }
}
