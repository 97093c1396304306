/*
 * Attached properties for flagging cut-off text. Setting TextValue on a TextBlock adds a Loaded
 * handler, which measures the block with IsTextTrimmed and stores the result in the TextIsTrimmed
 * attached property for styles or triggers to read. The TextValue string itself is never read; the
 * measurement uses the block's Text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    public class TextBlockHelper : DependencyObject
    {
        public static readonly DependencyProperty TextValueProperty =
            DependencyProperty.RegisterAttached(
                "TextValue", typeof(string), typeof(TextBlockHelper), 
                new PropertyMetadata(
                    null, 
                    new PropertyChangedCallback(TextValueChange))
                );

        public static string GetTextValue(DependencyObject obj)
        {
            return (string)obj.GetValue(TextValueProperty);
        }

        public static void SetTextValue(DependencyObject obj, string value)
        {
            obj.SetValue(TextValueProperty, value);
        }

        private static void TextValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = d as TextBlock;
            // Each TextValue change adds one more Loaded handler, so the flag is computed only
            // when the block loads, not right after the text changes.
            textBlock.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            // Runs at load, when ActualWidth and ActualHeight already hold real layout sizes for
            // the measurement.
            SetTextIsTrimmed(textBlock, textBlock.IsTextTrimmed());
        }

        /// <summary>
        /// Starts false and changes only when a Loaded handler above stores a measured result.
        /// </summary>
        public static readonly DependencyProperty TextIsTrimmedProperty =
            DependencyProperty.RegisterAttached(
                "TextIsTrimmed",
                typeof(bool),
                typeof(TextBlockHelper),
                new PropertyMetadata(false));

        public static bool GetTextIsTrimmed(DependencyObject obj)
        {
            return (bool)obj.GetValue(TextIsTrimmedProperty);
        }

        public static void SetTextIsTrimmed(DependencyObject obj, bool value)
        {
            obj.SetValue(TextIsTrimmedProperty, value);
        }
    }
}
