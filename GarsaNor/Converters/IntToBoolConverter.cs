/*
 * Turns a short or int binding value into a bool by comparing it with an integer threshold from
 * the converter parameter. A null parameter tests value >= 1, and a boxed int parameter tests
 * equality. A string parameter may begin with >=, >, <= or < before its number. Any other value
 * type gives false, and ConvertBack returns null.
 */
using System;
using System.Windows.Data;

namespace GarsaNor.Converters
{
    class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values of other integral types, such as a boxed long or byte, fail this test and
            // give false.
            if (value == null || (value.GetType() != typeof(short) && value.GetType() != typeof(int)))
            {
                return false;
            }

            var intValue = System.Convert.ToInt32(value);

            var containsGreaterThan = false;
            var containsGreaterOrEqual = false;
            var containsLessThan = false;
            var containsLessOrEqual = false;

            var uValue = 1;

            if (parameter == null)
            {
                containsGreaterOrEqual = true;
            }
            else if (parameter is int)
            {
                uValue = (int)parameter;
            }
            else
            {
                // A parameter that is not a boxed int, such as a boxed double 2.5, is compared
                // through its string form.
                var parmStr = parameter.ToString();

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

                // Uses the current culture and integer style. "2.5" fails and sets uValue to 0, so
                // it tests value == 0, while "> 5" parses as 5 because leading and trailing spaces
                // are allowed.
                int.TryParse(parmStr, out uValue);
            }

            if (containsGreaterOrEqual)
            {
                return intValue >= uValue;
            }
            else if (containsGreaterThan)
            {
                return intValue > uValue;
            }
            else if (containsLessOrEqual)
            {
                return intValue <= uValue;
            }
            else if (containsLessThan)
            {
                return intValue < uValue;
            }

            return intValue == uValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
