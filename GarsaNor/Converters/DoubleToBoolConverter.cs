/*
 * Turns a double binding value into a bool by comparing it with a threshold taken from the
 * converter parameter. A null parameter tests value >= 1, and a boxed double parameter tests exact
 * equality. A string parameter may begin with >=, >, <= or < before its number, and with no
 * operator it tests equality. Any value that is not a boxed double gives false, and ConvertBack
 * returns null.
 */
using System;
using System.Windows.Data;

namespace GarsaNor.Converters
{
    class DoubleToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The exact type test means a boxed int or float value gives false rather than being
            // compared.
            if (value == null || value.GetType() != typeof(double))
            {
                return false;
            }

            var dblValue = System.Convert.ToDouble(value);

            var containsGreaterThan = false;
            var containsGreaterOrEqual = false;
            var containsLessThan = false;
            var containsLessOrEqual = false;

            // Stays 1.0 only for a null parameter, which makes the test value >= 1.
            var uValue = 1.0D;

            if (parameter == null)
            {
                containsGreaterOrEqual = true;
            }
            else if (parameter is double)
            {
                // No operator flag is set on this path, so the result falls through to exact
                // equality with the parameter.
                uValue = (double)parameter;
            }
            else
            {
                var parmStr = parameter.ToString();

                // ">=" is tested before ">" because any string holding ">=" also holds ">", and
                // "<=" comes before "<" for the same reason. NumberStyles.Float allows surrounding
                // spaces, so ">= 2.5" parses as 2.5.
                if (parmStr.Contains(">="))
                {
                    containsGreaterOrEqual = true;
                    parmStr = parmStr.Replace(">=", "");
                }
                else if (parmStr.Contains(">"))
                {
                    containsGreaterThan = true;
                    parmStr = parmStr.Replace(">", "");
                }
                else if (parmStr.Contains("<="))
                {
                    containsLessOrEqual = true;
                    parmStr = parmStr.Replace("<=", "");
                }
                else if (parmStr.Contains("<"))
                {
                    containsLessThan = true;
                    parmStr = parmStr.Replace("<", "");
                }

                // A failed parse sets uValue to 0, so ">abc" becomes value > 0. Parsing uses the
                // invariant culture, as XAML writes a parameter such as "<2.5" with a decimal point.
                Double.TryParse(parmStr, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                                System.Globalization.CultureInfo.InvariantCulture, out uValue);
            }

            if (containsGreaterOrEqual)
            {
                return dblValue >= uValue;
            }
            else if (containsGreaterThan)
            {
                return dblValue > uValue;
            }
            else if (containsLessOrEqual)
            {
                return dblValue <= uValue;
            }
            else if (containsLessThan)
            {
                return dblValue < uValue;
            }

            return dblValue == uValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
