/*
 * Builds a tooltip for a bound Class, each one a grey, wrapping Verdana text block capped at 220
 * units wide. Null or non-Class input says no class could be picked automatically, a real class
 * describes its age or grade span, and the placeholder "No class available" points the user to
 * class setup. The converter parameter picks the shorter badge wording for the first case.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ChildCheckIn.Data;

namespace ChildCheckIn.Converters
{
    public class ClassNameToToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                            System.Globalization.CultureInfo culture)
        {
            var isForBadge = false;

            // The comparison is case-sensitive, so only a parameter whose text is exactly "true"
            // selects the badge wording; anything else, or no parameter, keeps the longer
            // age/grade sentence.
            if (parameter != null)
                isForBadge = parameter.ToString() == "true";

            var @class = value as Class;

            if (@class == null)
                return new ToolTip
                {
                    Content = new TextBlock
                    {
                        Background = Brushes.Transparent,
                        Foreground = new SolidColorBrush(Color.FromRgb(140, 140, 140)),
                        FontFamily = new FontFamily("Verdana"),
                        FontSize = 14,
                        MaxWidth = 220,
                        Text = isForBadge ? "Unable to automatically select the class" : "Unable to automatically select a class based on the child's age/grade",
                        TextWrapping = System.Windows.TextWrapping.Wrap
                    }
                };

            // A real class gets its range text. For the Age range type, FromAge 2 and ToAge 4 with
            // AgeType Months give "For children 2 - 4 months old", and any other AgeType says
            // years. Otherwise FromAge and ToAge are cast to GradeType, so 0 and 3 give "grades
            // Kindergarten - Third".
            if (@class.ClassName != "No class available")
                return new ToolTip
                {
                    Content = new TextBlock
                    {
                        Background = Brushes.Transparent,
                        Foreground = new SolidColorBrush(Color.FromRgb(140, 140, 140)),
                        FontFamily = new FontFamily("Verdana"),
                        FontSize = 14,
                        MaxWidth = 220,
                        Text =  @class.RangeType == (int) ClassRangeType.Age
                                ? string.Format("For children {0} - {1} {2} old", @class.FromAge, @class.ToAge, @class.AgeType == (int)ClassAgeType.Months ? "months" : "years")
                                : string.Format("For children in grades {0} - {1}", (GradeType)@class.FromAge, (GradeType)@class.ToAge),
                        TextWrapping = System.Windows.TextWrapping.Wrap
                    }
                };

            // Reached only for the placeholder class, which has no range to describe, so the text
            // tells how to create one.
            return new ToolTip
            {
                Content = new TextBlock
                {
                    Background = Brushes.Transparent,
                    Foreground = new SolidColorBrush(Color.FromRgb(140, 140, 140)),
                    FontFamily = new FontFamily("Verdana"),
                    FontSize = 14,
                    MaxWidth = 220,
                    Text = "Create a class for this day by choosing 'Classes' from the Setup button above.",
                    TextWrapping = System.Windows.TextWrapping.Wrap
                }
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
