/*
 * Converts between doubles and mixed-number strings such as "2 3/4". One direction writes the
 * fractional part's decimal digits over a power of ten, reduces them by their greatest common
 * divisor, and maps repeating thirds to 1/3 and 2/3. The other splits an optional whole part at
 * the first space and divides numerator by denominator. Unparsable text gives 0.
 */
using System;
using System.Text;

namespace GarsaNor.Helpers
{
    public sealed class MathHelper
    {
        public static string ConvertDecimalToMixedNumber(double decimalValue)
        {
            var wholeNumber = Math.Truncate(decimalValue);
            var fraction = decimalValue - wholeNumber;

            var numerator = 0U;
            var denominator = 1U;

            if (fraction > 0)
            {
                // Writes the fraction to nine places, so its digits fit a uint and floating-point
                // error is rounded off, then strips the leading "0." and the trailing zeros.
                var fractionString = fraction.ToString("F9").Remove(0, 2).TrimEnd('0');

                var length = (uint)fractionString.Length;

                // Catches repeating thirds from the first four digits. 1.3333 gives "3333" and so
                // "1 1/3", and 2.6666666667 gives "666666667" and so "2 2/3".
                if (length > 3 && fractionString.Substring(0, 4) == "3333")
                {
                    numerator = 1;
                    denominator = 3;
                }
                else if (length > 3 && fractionString.Substring(0, 4) == "6666")
                {
                    numerator = 2;
                    denominator = 3;
                }
                else
                {
                    // Traced with 2.75: the digits are "75", length 2, so the denominator is 100
                    // and the numerator 75. Their GCD is 25, giving 3/4 and "2 3/4". Nine digits
                    // at most keep 10^9 within uint.
                    denominator = (uint)Math.Pow(10, length);

                    // Leading zeros are kept as place value: "05" parses as 5 over 100, which
                    // reduces to 1/20.
                    uint.TryParse(fractionString, out numerator);

                    // get the Greatest Common Divisor
                    uint gcd = GetGreatestCommonDivisor(denominator, numerator);
                    numerator /= gcd;
                    denominator /= gcd;
                }
            }

            var mixedNumber = new StringBuilder();

            if (wholeNumber > 0)
            {
                mixedNumber.Append(wholeNumber);
            }

            if (fraction > 0)
            {
                if (mixedNumber.Length > 0)
                {
                    mixedNumber.Append(" ");
                }

                mixedNumber.Append(numerator);
                mixedNumber.Append("/");
                mixedNumber.Append(denominator);
            }

            return mixedNumber.ToString();
        }

        /// <summary>
        /// Traced with "2 3/4": the whole part is 2 and the remainder "3/4". The numerator becomes
        /// 3 + 2 * 4 = 11, giving 11 / 4 = 2.75. Text without a slash must be an integer, so "2.5"
        /// gives 0.
        /// </summary>
        public static double ConvertMixedNumberToDecimal(string mixedNumber)
        {
            var wholeNumber = 0;

            mixedNumber = mixedNumber.Trim();

            if (mixedNumber.Contains("/"))
            {
                if (mixedNumber.Contains(" "))
                {
                    var indx = mixedNumber.IndexOf(" ");

                    var wn = mixedNumber.Substring(0, indx);

                    // A whole part that fails to parse stays 0, so "x 3/4" gives 0.75.
                    int.TryParse(wn, out wholeNumber);

                    mixedNumber = mixedNumber.Substring(wn.Length + 1, mixedNumber.Length - (wn.Length + 1));
                }

                var divIndx = mixedNumber.IndexOf("/");

                var numerator = mixedNumber.Substring(0, divIndx);
                var denominator = mixedNumber.Substring(divIndx + 1, mixedNumber.Length - (divIndx + 1));

                int numer, denom;

                // A zero or unparsable numerator or denominator returns 0 before any division.
                if (!int.TryParse(numerator, out numer) || !int.TryParse(denominator, out denom) || numer == 0 || denom == 0)
                {
                    return 0;
                }

                var wholePart = 0;

                if (wholeNumber > 0)
                {
                    wholePart = wholeNumber * denom;
                }

                numer += wholePart;

                return (double)numer / (double)denom;
            }
            else
            {
                if (!int.TryParse(mixedNumber, out wholeNumber))
                {
                    return 0;
                }

                return wholeNumber;
            }
        }

        /// <summary>
        /// Euclid's algorithm: GCD(100, 75) steps through (75, 25) and (25, 0) and returns 25.
        /// </summary>
        private static uint GetGreatestCommonDivisor(uint valA, uint valB)
        {
            if (valB == 0)
                return valA;

            return GetGreatestCommonDivisor(valB, (valA % valB));
        }
    }
}
