/*
 * Shows a height hint whose text, image and reference-level visibility are chosen from the
 * AltitudeTipInfoType it is built with. The three dependency properties are filled before
 * InitializeComponent, so the values are already in place when the XAML content loads. The close
 * button is wired in code and closes with DialogResult true.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Framework
{
    /// <summary>
    /// HeadHeightHintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HeadHeightHintWindow : WindowBase
    {
        /// <summary>
        /// Holds a drawing that InitShowInfo looks up in application resources; it stays null if no
        /// case matches.
        /// </summary>
        public static readonly DependencyProperty TipImageProperty = DependencyProperty.Register("TipImage", typeof(ImageSource), typeof(HeadHeightHintWindow), new PropertyMetadata());
        public ImageSource TipImage
        {
            get => (ImageSource)GetValue(TipImageProperty);
            set => SetValue(TipImageProperty, value);
        }

        public static readonly DependencyProperty TipTextProperty = DependencyProperty.Register("TipText", typeof(string), typeof(HeadHeightHintWindow), new PropertyMetadata(string.Empty));
        public string TipText
        {
            get => (string)GetValue(TipTextProperty);
            set => SetValue(TipTextProperty, value);
        }

        /// <summary>
        /// Set to true only for the inner and extern pressure-source cases; AltitudeDiff sets it to
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsReferenceLevelVisibleProperty = DependencyProperty.Register("IsReferenceLevelVisible", typeof(bool), typeof(HeadHeightHintWindow), new PropertyMetadata(false));
        public bool IsReferenceLevelVisible
        {
            get => (bool)GetValue(IsReferenceLevelVisibleProperty);
            set => SetValue(IsReferenceLevelVisibleProperty, value);
        }

        private AltitudeTipInfoType _TipInfoType;

        public HeadHeightHintWindow(AltitudeTipInfoType infoType = AltitudeTipInfoType.AltitudeDiff) : base(false)
        {
            _TipInfoType = infoType;
            // InitShowInfo can run before InitializeComponent because it only sets dependency
            // properties and reads application-level resources, and needs no named XAML elements.
            InitShowInfo();
            InitializeComponent();

            // This is subscribed after InitializeComponent because btnClose exists only once the
            // XAML has loaded.
            btnClose.Click += BtnClose_Click;
        }

        private void InitShowInfo()
        {
            var langResource = Configuration.LanguageHelper.LanguageResource;
            var app = Application.Current;
            // An enum value not listed here leaves the registered defaults: empty TipText, null
            // TipImage and false IsReferenceLevelVisible. FindResource throws if a key is missing,
            // and the ImageSource cast throws if the resource has another type.
            switch (_TipInfoType)
            {
                case AltitudeTipInfoType.AltitudeDiff:
                    this.IsReferenceLevelVisible = false;
                    this.TipText = langResource["LAN_AltitudeDiffHint"];
                    this.TipImage = (ImageSource)app.FindResource("module_Hint_AltitudeDiff_DrawingImage");
                    break;
                case AltitudeTipInfoType.InnerPressureSource:
                    this.IsReferenceLevelVisible = true;
                    this.TipText = langResource["LAN_InnerAltitudeDiffHint"];
                    this.TipImage = (ImageSource)app.FindResource("In_Altitude_DrawingImage");
                    break;
                case AltitudeTipInfoType.ExternPressureSource:
                    this.IsReferenceLevelVisible = true;
                    this.TipText = langResource["LAN_ExtAltitudeDiffHint"];
                    this.TipImage = (ImageSource)app.FindResource("Ext_Altitude_DrawingImage");
                    break;
            }

        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.WindowClosed(this, null);
        }
    }
}
