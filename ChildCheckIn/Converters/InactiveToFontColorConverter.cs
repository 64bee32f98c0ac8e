/*
 * Colours text red when the bound value is a boxed true, for one-way binding; false, null or any
 * non-bool value gets the grey (102, 102, 102).
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ChildCheckIn.Converters
{
    internal class InactiveToFontColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast yields null for non-bool input instead of throwing.
            bool? inactive = value as bool?;

            if (inactive == null) return new SolidColorBrush(Color.FromRgb(102, 102, 102));
            return inactive == false ? new SolidColorBrush(Color.FromRgb(102, 102, 102)) : Brushes.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
