using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ChildCheckIn.Helpers;

namespace ChildCheckIn.Converters
{
    /// <summary>
    /// Draws an ID as a Code 39 bar code image, so no bar code font is needed: one unit per module,
    /// a white quiet zone of ten modules on each side, meant to be stretched by its Image element.
    /// Null when the ID cannot be encoded.
    /// </summary>
    public class Code39BarcodeConverter : IValueConverter
    {
        private const int QuietZone = 10;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string modules = Code39.Encode(value as string);
            if (modules == null)
                return null;

            // Bar heights are a fifth of the width so that a stretched image keeps a usable shape.
            double height = (modules.Length + 2 * QuietZone) / 5.0;
            var bars = new GeometryGroup();
            for (int start = 0; start < modules.Length; start++)
            {
                if (modules[start] != '1')
                    continue;
                // One rectangle per run of bar modules.
                int end = start;
                while (end + 1 < modules.Length && modules[end + 1] == '1')
                    end++;
                bars.Children.Add(new RectangleGeometry(new Rect(QuietZone + start, 0, end - start + 1, height)));
                start = end;
            }

            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, modules.Length + 2 * QuietZone, height))));
            drawing.Children.Add(new GeometryDrawing(Brushes.Black, null, bars));
            var image = new DrawingImage(drawing);
            image.Freeze();
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
