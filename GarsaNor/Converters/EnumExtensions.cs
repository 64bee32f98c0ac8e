/*
 * Reads the DisplayAttribute on an enum member to get its description or its name, falling back to
 * the member's ToString text, and lists the values of an enum type. Both lookups find the member
 * by the text ToString returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace GarsaNor.Converters
{
    public static class EnumExtensions
    {
        public static string GetDescriptionFromEnumValue(this Enum value)
        {
            if (value == null)
            {
                return "";
            }

            var attribute = value
                .GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DisplayAttribute), false)
                .SingleOrDefault() as DisplayAttribute;

            return attribute != null ? attribute.Description : value.ToString();
        }


        public static string GetDisplayName(this Enum val)
        {
            var attribute = val
                .GetType()
                .GetMember(val.ToString())
                .FirstOrDefault()?
                .GetCustomAttribute<DisplayAttribute>(false);

            // Falls back to ToString when no member matches, the attribute is absent or its Name
            // is null.
            return attribute?.Name ?? val.ToString();
        }

        /// <summary>
        /// T must be an enum type, or Enum.GetValues throws an ArgumentException.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
