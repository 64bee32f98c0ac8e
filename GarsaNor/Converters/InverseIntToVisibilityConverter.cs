/*
 * Mirrors the int-to-visibility comparison with its results swapped: a short or int value is
 * Collapsed when the parameter's comparison holds and Visible when it fails. Parameter parsing is
 * the same, so a null parameter hides values of 1 and above and shows 0 and negatives. A null
 * value or one of another type is still Collapsed rather than inverted.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GarsaNor.Converters
{
    public class InverseIntToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || (value.GetType() != typeof(short) && value.GetType() != typeof(int)))
            {
                return Visibility.Collapsed;
            }

            int objectValue = System.Convert.ToInt32(value);
            bool greaterThan = false;
            bool greaterOrEqual = false;
            bool lessThan = false;
            bool lessOrEqual = false;
            int compareValue = 1;

            if (parameter == null)
            {
                greaterOrEqual = true;
            }
            else if (parameter is int)
            {
                compareValue = (int)parameter;
            }
            else
            {
                var paramsString = parameter.ToString();

                // The two-character operators must be tested first, since removing ">" from ">=3"
                // would leave "=3" and fall back to 0.
                if (paramsString.Contains(">="))
                {
                    greaterOrEqual = true;
                    paramsString = paramsString.Replace(">=", "");
                }
                else if (paramsString.Contains(">"))
                {
                    greaterThan = true;
                    paramsString = paramsString.Replace(">", "");
                }
                else if (paramsString.Contains("<="))
                {
                    lessOrEqual = true;
                    paramsString = paramsString.Replace("<=", "");
                }
                else if (paramsString.Contains("<"))
                {
                    lessThan = true;
                    paramsString = paramsString.Replace("<", "");
                }

                // An operator with no number, such as "<", compares with 0: the value 0 then shows
                // and -1 hides.
                int.TryParse(paramsString, out compareValue);
            }

            if (greaterOrEqual)
            {
                // With parameter ">=3" the element shows for 2 and hides for 3.
                return objectValue >= compareValue ? Visibility.Collapsed : Visibility.Visible;
            }

            if (greaterThan)
            {
                return objectValue > compareValue ? Visibility.Collapsed : Visibility.Visible;
            }

            if (lessOrEqual)
            {
                return objectValue <= compareValue ? Visibility.Collapsed : Visibility.Visible;
            }

            if (lessThan)
            {
                return objectValue < compareValue ? Visibility.Collapsed : Visibility.Visible;
            }

            // Equality case: parameter 4, given as a boxed int or as the string "4", hides only
            // the value 4.
            return objectValue == compareValue ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
