using System;
using System.ComponentModel;
using System.Reflection;

namespace Cyvovio.Core
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The [Description] text of the enum member, or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
