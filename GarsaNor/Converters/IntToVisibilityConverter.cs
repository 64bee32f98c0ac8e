/*
 * Turns a bound short or int into Visible or Collapsed by comparing it with a number taken from
 * the converter parameter. A string parameter may carry one of >=, >, <=, < with that number, and
 * with no operator the test is equality. A boxed int parameter also tests equality, and a null
 * parameter tests value >= 1.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GarsaNor.Converters
{
    public class IntToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type test is exact, so a long, byte or enum value is collapsed even when it
            // would fit in an int.
            if (value == null || (value.GetType() != typeof(short) && value.GetType() != typeof(int)))
            {
                return Visibility.Collapsed;
            }

            int objectValue = System.Convert.ToInt32(value);
            bool greaterThan = false;
            bool greaterOrEqual = false;
            bool lessThan = false;
            bool lessOrEqual = false;
            // Only the null-parameter case keeps this default, so 0 and negatives then collapse.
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

                // ">=" and "<=" are tested before ">" and "<" because each contains the shorter
                // operator; testing ">" first on ">=5" would leave "=5", which fails to parse.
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

                // A failed parse leaves compareValue at 0, so a parameter of "x" shows only the
                // value 0.
                int.TryParse(paramsString, out compareValue);
            }

            if (greaterOrEqual)
            {
                return objectValue >= compareValue ? Visibility.Visible : Visibility.Collapsed;
            }

            if (greaterThan)
            {
                return objectValue > compareValue ? Visibility.Visible : Visibility.Collapsed;
            }

            if (lessOrEqual)
            {
                return objectValue <= compareValue ? Visibility.Visible : Visibility.Collapsed;
            }

            if (lessThan)
            {
                return objectValue < compareValue ? Visibility.Visible : Visibility.Collapsed;
            }

            return objectValue == compareValue ? Visibility.Visible : Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
