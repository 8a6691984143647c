using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Names and [Display] texts of an enum's members, for lists shown to the user.
    /// </summary>
    public static class EnumHelper<T> where T : struct, Enum
    {
        /// <summary>
        /// Member name → its [Display(Name)] text (the name where it has none), sorted by name.
        /// </summary>
        public static SortedList<string, string> GetSortedEnumNames()
        {
            var names = new SortedList<string, string>();
            foreach (string name in Enum.GetNames(typeof(T)))
                names[name] = GetDisplayValue((T)Enum.Parse(typeof(T), name), nameof(DisplayAttribute.Name), true);
            return names;
        }

        /// <summary>
        /// A property of the member's [Display] attribute, such as "Name"; where there is none,
        /// the member's name if nameIfMissing is set, or else null.
        /// </summary>
        public static string GetDisplayValue(T value, string attrProperty, bool nameIfMissing)
        {
            DisplayAttribute display = typeof(T).GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>();
            string text = display == null ? null : typeof(DisplayAttribute).GetProperty(attrProperty)?.GetValue(display) as string;
            return text ?? (nameIfMissing ? value.ToString() : null);
        }
    }
}
