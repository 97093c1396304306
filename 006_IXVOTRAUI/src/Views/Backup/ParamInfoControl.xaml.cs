/*
 * Lookless content control that only carries dependency properties for a parameter row: name, unit
 * and value as text, an optional left icon, extra sub-content, a corner radius string and two
 * display switches. Its look comes from whatever template is applied; the class holds no logic and
 * no change callbacks.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVOTRA.UI.Views.Backup
{
    public class ParamInfoControl : ContentControl
    {
        /// <summary>
        /// Kept as text rather than a CornerRadius, with default "8,8,8,8".
        /// </summary>
        public string StrCornerRadius
        {
            get { return (string)GetValue(StrCornerRadiusProperty); }
            set { SetValue(StrCornerRadiusProperty, value); }
        }

        public FrameworkElement LeftIcon
        {
            get { return (FrameworkElement)GetValue(LeftIconProperty); }
            set { SetValue(LeftIconProperty, value); }
        }

        /// <summary>
        /// IsShowLeftIcon defaults to true, while IsShowSplitOffline defaults to false.
        /// </summary>
        public bool IsShowLeftIcon
        {
            get { return (bool)GetValue(IsShowLeftIconProperty); }
            set { SetValue(IsShowLeftIconProperty, value); }
        }

        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        public string ItemUnit
        {
            get { return (string)GetValue(ItemUnitProperty); }
            set { SetValue(ItemUnitProperty, value); }
        }

        public string ItemValue
        {
            get { return (string)GetValue(ItemValueProperty); }
            set { SetValue(ItemValueProperty, value); }
        }

        public bool IsShowSplitOffline
        {
            get { return (bool)GetValue(IsShowSplitOfflineProperty); }
            set { SetValue(IsShowSplitOfflineProperty, value); }
        }

        /// <summary>
        /// Hides UIElement.IsEnabled with a separate property registered on this class, default
        /// true; setting it through this type does not change the inherited IsEnabled, and code
        /// holding the control as a UIElement still reads the inherited one.
        /// </summary>
        public new bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public FrameworkElement SubContent
        {
            get { return (FrameworkElement)GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }

        public ParamInfoControl() { }

        /// <summary>
        /// The static fields sit after the properties but are still initialised before any instance
        /// exists, since static initialisers run before the first constructor call.
        /// </summary>
        public static readonly DependencyProperty StrCornerRadiusProperty =
        DependencyProperty.Register("StrCornerRadius", typeof(string), typeof(ParamInfoControl), new PropertyMetadata("8,8,8,8"));

        public static readonly DependencyProperty LeftIconProperty =
        DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(ParamInfoControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowLeftIconProperty =
        DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemNameProperty =
        DependencyProperty.Register("ItemName", typeof(string), typeof(ParamInfoControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ItemUnitProperty =
        DependencyProperty.Register("ItemUnit", typeof(string), typeof(ParamInfoControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ItemValueProperty =
        DependencyProperty.Register("ItemValue", typeof(string), typeof(ParamInfoControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsShowSplitOfflineProperty =
        DependencyProperty.Register("IsShowSplitOffline", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(false));

        /// <summary>
        /// Registered under the same name "IsEnabled" but owned by ParamInfoControl, so it is a
        /// dependency property distinct from UIElement.IsEnabledProperty.
        /// </summary>
        public static readonly new DependencyProperty IsEnabledProperty =
        DependencyProperty.Register("IsEnabled", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(true));

        public static readonly DependencyProperty SubContentProperty =
        DependencyProperty.Register("SubContent", typeof(FrameworkElement), typeof(ParamInfoControl), new PropertyMetadata(null));
    }
}
