/*
 * Turns a bound Class into an enabled flag for one-way binding: true only when ClassName differs
 * from the placeholder "No class available"; null or any non-Class value gives false.
 */
using System;
using System.Windows.Data;
using ChildCheckIn.Data;

namespace ChildCheckIn.Converters
{
    public class ClassNameToEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                            System.Globalization.CultureInfo culture)
        {
            var @class = value as Class;
            if (@class == null)
                return false;

            return @class.ClassName != "No class available";
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
