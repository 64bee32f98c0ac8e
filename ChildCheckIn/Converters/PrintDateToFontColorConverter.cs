using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ChildCheckIn.Converters
{
    /// <summary>
    /// Returns the lighter grey only for a Birthday mail type whose card was printed no more than 180
    /// days before today. Every other case returns the dimmer grey.
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(SolidColorBrush))]
    internal class PrintDateToFontColorConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dimmedColor = new SolidColorBrush(Color.FromArgb(255, 102, 102, 102));
            var pastThresholdColor = new SolidColorBrush(Color.FromArgb(255, 190, 190, 190));

            // [0] == Mailtype
            // [1] == PrintedDate
            if (values == null || values.Length != 2)
                return dimmedColor;

            // The order of the binding matters: the mail type comes first and the printed date second.
            // Any other count of values returns the dimmed colour.
            var mailtype = values[0];
            var printedDate = values[1];

            if (mailtype == null || printedDate == null)
                return dimmedColor;

            if (mailtype.GetType() != typeof(MailType))
                return dimmedColor;

            if ((MailType)mailtype != MailType.Birthday)
                return dimmedColor;

            if (printedDate.GetType() != typeof(DateTime))
                return dimmedColor;  // birthday cards don't always exist

            var printDate = (DateTime?)printedDate;

            // A future printed date gives a negative span, which also passes the 180-day check.
            TimeSpan? daysAgo = DateTime.Today - printDate;
            var threshold = new TimeSpan(180, 0, 0, 0);
            if (daysAgo <= threshold)
                return pastThresholdColor;

            return dimmedColor;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
