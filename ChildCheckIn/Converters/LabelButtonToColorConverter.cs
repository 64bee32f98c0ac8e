/*
 * Highlights the button whose identifier matches the bound value: when value and converter
 * parameter have the same text, e.g. both "Half", it returns a blue brush, otherwise white; a
 * missing value or parameter returns null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ChildCheckIn.Converters
{
    public class LabelButtonToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            return value.ToString() == parameter.ToString() ? new SolidColorBrush(Color.FromRgb(66, 182, 231)) : Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
