using System;
using System.IO;
using System.Windows.Data;
using GarsaNor.Helpers;

namespace ChildCheckIn.Converters
{
    /// <summary>
    /// Turns a photo's file name, as stored on a child, into its image from the photo folder. A
    /// blank name or a missing file gives the missing-photo image, as the family and worker photos
    /// do.
    /// </summary>
    public class PhotoFileNameToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var fileName = value as string;
            if (string.IsNullOrWhiteSpace(fileName))
                return GlobalVariables.MissingPhoto;

            string path = Path.Combine(GlobalVariables.PhotoPath, fileName);
            // The file is read into memory, so a rotated photo saved under the same name shows anew.
            return File.Exists(path) ? ImageHelper.ResizeImage(path, 200) : GlobalVariables.MissingPhoto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
