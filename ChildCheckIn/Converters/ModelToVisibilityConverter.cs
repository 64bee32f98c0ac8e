/*
 * Shows a bound element only when the bound value is non-null; null gives Hidden, which still
 * reserves layout space, unlike Collapsed. ConvertBack returns null, so the binding is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ChildCheckIn.Converters
{
    public class ModelToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Hidden;
            
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
