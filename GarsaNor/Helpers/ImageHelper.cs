/*
 * Moves images between System.Drawing bitmaps, WPF bitmap sources, byte arrays, base64 strings,
 * files, resources and streams. Conversions between the two bitmap kinds pass through an in-memory
 * BMP. A FlowDocument can be rendered to a bitmap, and a file can be decoded at a reduced size.
 * Most loaders build a BitmapImage inside BeginInit/EndInit, and several freeze it so it can be
 * shared across threads. Missing input usually gives null, but a missing file read by ResizeImage
 * throws.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarsaNor.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Encodes the WPF image as BMP into memory, then decodes that with System.Drawing. The
        /// caller owns the returned Bitmap and should dispose it.
        /// </summary>
        public static Bitmap ConvertBitmapImageToBitmap(BitmapImage bitmapImage)
        {
            using (var outStream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                // A Bitmap built from a stream needs that stream for its whole lifetime, so the
                // result is copied into a second Bitmap that no longer depends on outStream. The
                // first Bitmap and outStream are disposed when their using blocks end.
                using (var streamBitmap = new Bitmap(outStream))
                {
                    return new Bitmap(streamBitmap);
                }
            }
        }

        public static BitmapImage ConvertBitmapToBitmapImage(Bitmap bitmap)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);

                var bitmapImage = new BitmapImage();

                bitmapImage.BeginInit();
                // Save leaves the stream positioned at its end, so it is rewound before the
                // decoder reads it.
                memory.Seek(0, System.IO.SeekOrigin.Begin);

                bitmapImage.StreamSource = memory;
                // OnLoad reads all pixels during EndInit, so the image remains valid after the
                // using block disposes memory.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();

                // Cloning a frozen image yields a modifiable copy, so the caller gets an unfrozen
                // image.
                return bitmapImage.Clone();
            }
        }

        /// <summary>
        /// cropRect is given in source pixels, and the result has its size. Any part of cropRect
        /// outside the source stays transparent in the new 32-bit bitmap.
        /// </summary>
        public static Bitmap CropImage(Bitmap image, System.Drawing.Rectangle cropRect)
        {
            using (var target = new Bitmap(cropRect.Width, cropRect.Height))
            {
                using (var g = Graphics.FromImage(target))
                {
                    g.DrawImage(image, 0, 0, cropRect, GraphicsUnit.Pixel);
                }

                // target is disposed when the using block ends, so the caller receives and owns a
                // clone.
                return (Bitmap)target.Clone();
            }
        }

        /// <summary>
        /// Renders only the first page, laid out at the given size. At 96 DPI one
        /// device-independent unit is one pixel, so the output is size.Width by size.Height pixels,
        /// truncated to integers. Setting PageSize also changes the document's paginator for later
        /// callers.
        /// </summary>
        public static BitmapSource FlowDocumentToBitmap(FlowDocument document, System.Windows.Size size)
        {
            IDocumentPaginatorSource idpSource = document;

            idpSource.DocumentPaginator.PageSize = size;

            var visual = new DrawingVisual();

            using (DrawingContext dc = visual.RenderOpen())
            {
                // The rectangle is the visual's own content, which renders beneath its children,
                // so the page appears on white.
                dc.DrawRectangle(System.Windows.Media.Brushes.White, null, new Rect(size));
            }

            visual.Children.Add(idpSource.DocumentPaginator.GetPage(0).Visual);

            var img = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);

            img.Render(visual);

            return img;
        }

        /// <summary>
        /// Encodes to JPEG, which is lossy and has no alpha channel. Null input gives null.
        /// </summary>
        public static byte[] GetByteArrayFromBitmapImage(BitmapSource bitmapImage)
        {
            if (bitmapImage == null)
                return null;

            using (var memoryStream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new JpegBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(memoryStream);

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// The MemoryStream is not disposed here. The image keeps the default cache option, so it
        /// may still read from that stream.
        /// </summary>
        public static BitmapImage GetImageFromBinary(byte[] value)
        {
            if (value == null)
            {
                return null;
            }

            var bmp = new BitmapImage();

            bmp.BeginInit();
            bmp.StreamSource = new System.IO.MemoryStream(value);
            bmp.EndInit();
            bmp.Freeze();

            return bmp;
        }

        public static BitmapImage TryGetImageFromBinary(byte[] value)
        {
            return GetImageFromBinary(value);
        }

        /// <summary>
        /// Returns null when File.Exists finds no such file. Relative paths are tested against the
        /// current directory.
        /// </summary>
        public static BitmapImage GetImageFromFile(string relativePath)
        {
            if (System.IO.File.Exists(relativePath))
            {
                var bmp = new BitmapImage();

                bmp.BeginInit();
                bmp.CreateOptions |= BitmapCreateOptions.IgnoreColorProfile;
                bmp.UriSource = new Uri(relativePath, UriKind.RelativeOrAbsolute);
                bmp.EndInit();
                bmp.Freeze();

                return bmp;
            }

            return null;
        }

        /// <summary>
        /// Bypasses the URI and image caches and reads the file fully during EndInit, so a file
        /// rewritten under the same name is read afresh. A missing file gives an uninitialised,
        /// unfrozen BitmapImage rather than null.
        /// </summary>
        public static BitmapImage GetImageFromFileNoCache(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            var bi = new BitmapImage();
            if (System.IO.File.Exists(fileName))
            {
                bi.BeginInit();
                bi.UriCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bi.UriSource = new Uri(fileName, UriKind.RelativeOrAbsolute);
                bi.EndInit();
            }

            return bi;
        }

        public static BitmapImage GetImageFromResource(string value)
        {
            var streamInfo = Application.GetResourceStream(new Uri(value, UriKind.RelativeOrAbsolute));

            if (streamInfo != null)
            {
                return GetImageFromStream(streamInfo.Stream);
            }

            return null;
        }

        /// <summary>
        /// The stream is not disposed here. GetImageFromString closes its own stream after this
        /// call returns.
        /// </summary>
        public static BitmapImage GetImageFromStream(System.IO.Stream stream)
        {
            BitmapImage bmp = null;
            try
            {
                bmp = new BitmapImage();

                bmp.BeginInit();
                bmp.StreamSource = stream;
                // OnLoad decodes the whole image during EndInit, so it stays usable after the
                // stream is disposed.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.EndInit();
                bmp.Freeze();

                return bmp;
            }
            finally
            {
                if (bmp != null)
                {
                    bmp = null;
                }
            }
        }

        /// <summary>
        /// Whitespace or null gives null. Text that is not valid base64 makes FromBase64String
        /// throw.
        /// </summary>
        public static BitmapImage GetImageFromString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            var bytes = Convert.FromBase64String(value);

            if (bytes.Length > 0)
            {
                using (var stream = new System.IO.MemoryStream(bytes))
                {
                    return GetImageFromStream(stream);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only one decode dimension is passed, so the decoder keeps the aspect ratio. A non-zero
        /// height wins, so ResizeImage(path, 200, 100) decodes at height 100 and ignores 200.
        /// </summary>
        public static BitmapImage ResizeImage(string relativePath, int width, int height = 0)
        {
            var imageData = LoadImageData(relativePath);

            if (height != 0)
                return CreateImage(imageData, 0, height);

            return CreateImage(imageData, width, 0);
        }

        /// <summary>
        /// Returns the file's bytes as base64, the form GetImageFromString reads back. The length
        /// is cast to int, so the file must be under 2 GB.
        /// </summary>
        public static string SetImageToString(System.IO.FileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                return null;
            }

            string value;
            var fileStream = fileInfo.OpenRead();
            using (var binaryReader = new System.IO.BinaryReader(fileStream))
            {
                value = Convert.ToBase64String(binaryReader.ReadBytes((int)fileStream.Length));
            }

            return value;
        }

        /// <summary>
        /// A zero dimension is left unset. When both are zero the image decodes at full size.
        /// </summary>
        private static BitmapImage CreateImage(byte[] imageData, int decodePixelWidth, int decodePixelHeight)
        {
            if (imageData == null)
            {
                return null;
            }

            var bmp = new BitmapImage();

            bmp.BeginInit();
            if (decodePixelWidth > 0)
                bmp.DecodePixelWidth = decodePixelWidth;
            if (decodePixelHeight > 0)
                bmp.DecodePixelHeight = decodePixelHeight;
            bmp.StreamSource = new System.IO.MemoryStream(imageData);
            bmp.CreateOptions |= BitmapCreateOptions.IgnoreColorProfile;
            bmp.CacheOption = BitmapCacheOption.Default;
            bmp.EndInit();
            bmp.Freeze();

            return bmp;
        }

        /// <summary>
        /// FileMode.Open throws on a missing file, and that exception reaches ResizeImage's caller.
        /// </summary>
        private static byte[] LoadImageData(string filePath)
        {
            System.IO.FileStream fS = null;
            try
            {
                fS = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (var binaryReader = new System.IO.BinaryReader(fS))
                {
                    byte[] imageData = binaryReader.ReadBytes((int)fS.Length);
                    binaryReader.Close();
                    fS.Close();
                    // Cleared after the explicit Close, so the finally block closes the stream
                    // only when an exception left it open.
                    fS = null;
                    return imageData;
                }
            }
            finally
            {
                if (fS != null)
                {
                    fS.Close();
                }
            }
        }
    }
}
