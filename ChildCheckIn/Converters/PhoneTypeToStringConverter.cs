/*
 * Maps PhoneType values to display labels and back, so a bound phone type can be edited as text.
 * Convert returns an empty string for a non-PhoneType value or None, and ConvertBack returns None
 * for null or any unrecognised text, so the two directions round-trip only for the six named
 * labels.
 */
using System;
using System.Windows.Data;

namespace ChildCheckIn.Converters
{
    public class PhoneTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value not boxed as exactly PhoneType, such as a plain int, gets an empty label.
            if (value.GetType() != typeof(PhoneType))
                return "";

            switch ((PhoneType)value)
            {
                case PhoneType.Emergency:
                    return "Emergency";
                case PhoneType.Home:
                    return "Home";
                case PhoneType.Guardian1Cell:
                    return "Guardian 1 Cell";
                case PhoneType.Guardian1Work:
                    return "Guardian 1 Work";
                case PhoneType.Guardian2Cell:
                    return "Guardian 2 Cell";
                case PhoneType.Guardian2Work:
                    return "Guardian 2 Work";
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var phoneTypeString = value as string;
            if (phoneTypeString == null)
                return PhoneType.None;

            // Labels must match Convert's output exactly, including spacing and case; "guardian 1
            // cell" falls to None.
            switch (phoneTypeString)
            {
                case "Emergency":
                    return PhoneType.Emergency;
                case "Home":
                    return PhoneType.Home;
                case "Guardian 1 Cell":
                    return PhoneType.Guardian1Cell;
                case "Guardian 1 Work":
                    return PhoneType.Guardian1Work;
                case "Guardian 2 Cell":
                    return PhoneType.Guardian2Cell;
                case "Guardian 2 Work":
                    return PhoneType.Guardian2Work;
                default:
                    return PhoneType.None;
            }
        }
    }
}
