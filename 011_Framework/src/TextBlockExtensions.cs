/*
 * Guesses whether a TextBlock's text is cut off by measuring it with FormattedText, using the
 * block's font, culture and flow direction and wrapping at its actual width.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Framework
{
    internal static class TextBlockExtensions
    {
        public static bool IsTextTrimmed(this TextBlock view)
        {
            var typeface = new Typeface(view.FontFamily, view.FontStyle, view.FontWeight, view.FontStretch);
            var formattedText = new FormattedText(
                view.Text,
                Thread.CurrentThread.CurrentCulture,
                view.FlowDirection,
                typeface,
                view.FontSize,
                view.Foreground);
            formattedText.MaxTextWidth = view.ActualWidth;
            // Trimmed means taller than ActualHeight or wider than MaxWidth; MaxWidth defaults to
            // infinity, leaving only the height test.
            bool isTrimmed = formattedText.Height > view.ActualHeight || formattedText.Width > view.MaxWidth;
            return isTrimmed;
        }
    }
}
