/*
 * Picks the text brush for a bound Class for one-way binding: the placeholder "No class available"
 * is shown in red, while a real class, null or any non-Class value gets the same mid grey (140,
 * 140, 140).
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using ChildCheckIn.Data;

namespace ChildCheckIn.Converters
{
    public class ClassNameToFontColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                            System.Globalization.CultureInfo culture)
        {
            var @class = value as Class;
            if (@class == null)
                return new SolidColorBrush(Color.FromRgb(140, 140, 140));

            return @class.ClassName != "No class available" ? new SolidColorBrush(Color.FromRgb(140, 140, 140)) : Brushes.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
