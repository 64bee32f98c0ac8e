using System;
using System.Globalization;
using System.Windows.Data;

namespace GarsaNor.Converters
{
    /// <summary>
    /// Returns the negation of the comparison the parameter describes, for example "&amp;gt;5"
    /// gives true for 5 and the values below it.
    /// </summary>
    class InverseIntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unsupported or null values give false, not the inverse of anything.
            if (value == null || (value.GetType() != typeof(short) && value.GetType() != typeof(int)))
            {
                return false;
            }

            int objectValue = System.Convert.ToInt32(value);
            bool greaterThan = false;
            bool greaterOrEqual = false;
            bool lessThan = false;
            bool lessOrEqual = false;
            // With a null parameter this gives "value < 1", the inverse of ">= 1".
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

                // Longer operators are tested first so "<=" is not read as "<" followed by "=".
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

                // A failed parse leaves the threshold at 0.
                int.TryParse(paramsString, out compareValue);
            }

            if (greaterOrEqual)
            {
                // Each inverse holds at the boundary value exactly when the comparison does not:
                // ">=" 3 returns true only below 3, while ">" 3 returns true at 3 too.
                return objectValue < compareValue;
            }

            if (greaterThan)
            {
                return objectValue <= compareValue;
            }

            if (lessOrEqual)
            {
                return objectValue > compareValue;
            }

            if (lessThan)
            {
                return objectValue >= compareValue;
            }

            // Exact-match case returns true for every value except the threshold.
            return !(objectValue == compareValue);
        }

        /// <summary>
        /// No reverse conversion; returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
