/*
 * A WPF one-way value converter that turns bound image bytes into a BitmapImage. A null or empty
 * array gives a null image, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace IXVOTRA.UI.Util
{
    /// <summary>
    /// 从byte[]转换成ImageSource
    /// </summary>
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast is a direct cast, so a non-null value that is not a byte array throws
            // InvalidCastException instead of returning null.
            byte[] imageBytes = (byte[])value;

            if (imageBytes == null || imageBytes.Length == 0)
                return null;

            using (var byteStream = new MemoryStream(imageBytes))
            {
                BitmapImage img = new BitmapImage();

                img.BeginInit();

                // OnLoad makes the bitmap decode the whole stream during EndInit, so the image is
                // still usable after the using block disposes the MemoryStream.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.StreamSource = byteStream;

                img.EndInit();

                return img;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
