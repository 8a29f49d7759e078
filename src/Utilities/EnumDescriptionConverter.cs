using System;
using System.ComponentModel;
using System.Reflection;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Utilities
{
    /// <summary>
    /// Converts enum members to the texts shown in the views and back.
    /// </summary>
    public static class EnumDescriptionConverter
    {
        /// <summary>
        /// Gets the [Description] text of an enum member, or its name where it has none.
        /// </summary>
        /// <param name="value">The enum member.</param>
        /// <returns>The text shown for the member.</returns>
        public static string GetEnumKeyDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute description = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? description.Description : value.ToString();
        }

        /// <summary>
        /// Maps a [Description] text, or a member name, back to the enum member.
        /// </summary>
        /// <param name="enumType">The enum type.</param>
        /// <param name="text">The text shown for the member.</param>
        /// <returns>The enum member.</returns>
        public static object GetEnumValue(Type enumType, string text)
        {
            foreach (Enum member in Enum.GetValues(enumType))
            {
                if (GetEnumKeyDescription(member) == text)
                {
                    return member;
                }
            }

            return Enum.Parse(enumType, text);
        }
    }
}
