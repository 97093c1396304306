/*
 * Cloud service settings window that attaches its view model, then draws a fixed text as a QR code
 * in the QRCodeImage element. ShowQRCode encodes the text with ZXing into raw BGRA pixels and
 * wraps them in a WPF bitmap.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for CloudServiceWindow.xaml
    /// </summary>
    public partial class CloudServiceWindow : SettingWindow
    {
        public CloudServiceWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new CloudServiceViewModel();
            // This must come after InitializeComponent, which assigns the QRCodeImage field that
            // ShowQRCode writes to.
            ShowQRCode("/p?Id=ZZM860ZZM");
        }

        private void ShowQRCode(string content)
        {
            var barcodeWriter = new ZXing.BarcodeWriterPixelData();
            barcodeWriter.Format = ZXing.BarcodeFormat.QR_CODE;
            barcodeWriter.Options = new ZXing.QrCode.QrCodeEncodingOptions
            {
                Height = 300,
                Width = 300
            };
            var pixelData = barcodeWriter.Write(content);
            // Each Bgra32 pixel takes four bytes, so the row stride is the width times four: a
            // 300-pixel row needs 1200 bytes. At 96 DPI, one pixel maps to one device-independent
            // unit.
            System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Media.Imaging.BitmapSource.Create(
              pixelData.Width, pixelData.Height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null, pixelData.Pixels, pixelData.Width * 4);
            QRCodeImage.Source = bitmapSource;
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
