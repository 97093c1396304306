/*
 * Shows a running pressure switch test using a view model the caller supplies. The window hands
 * that view model a reference back to itself, which lets the view model reach GetChartImage. The
 * snapshot draws the chart grid into an off-screen bitmap at its current on-screen size and
 * encodes it as PNG.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 压力开关测试运行：实时曲线、开关动作点与各循环的设定值/复位值
    /// </summary>
    public partial class PressureSwitchRunningWindow : SettingWindow
    {
        public PressureSwitchRunningWindow(PressureSwitchRunningViewModel viewModel) : base(false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
            // This back reference goes on the view model after it is stored, so the window is
            // usable as soon as the view model sees it.
            viewModel.RunningWindow = this;
        }

        /// <summary>
        /// Returns a PNG of the chart area; it is marshalled to the UI thread, so callers on any
        /// thread may use it. The data table is hidden while the picture is taken.
        /// </summary>
        public byte[] GetChartImage()
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                PressureSwitchRunningViewModel viewModel = (PressureSwitchRunningViewModel)_ViewModel;
                // The caller's table visibility is saved here and restored before returning, so
                // the picture does not change what the user sees afterwards.
                bool isShowData = viewModel.IsShowData;
                viewModel.IsShowData = false;

                DrawingVisual drawingVisual = new DrawingVisual();
                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    // With Stretch.None the chart is painted at its own size, so the rectangle
                    // below matches it one to one.
                    VisualBrush brush = new VisualBrush(chartGrid) { Stretch = Stretch.None };
                    drawingContext.DrawRectangle(brush, null, new Rect(0, 0, chartGrid.ActualWidth, chartGrid.ActualHeight));
                }

                // The pixel size is the chart's actual size truncated to whole pixels at 96 DPI,
                // where one device-independent unit is one pixel; a 640.7 by 480.2 chart gives a
                // 640 by 480 image.
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)chartGrid.ActualWidth, (int)chartGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                renderBitmap.Render(drawingVisual);

                byte[] imageBytes;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                    pngEncoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                    pngEncoder.Save(memoryStream);
                    imageBytes = memoryStream.ToArray();
                }

                viewModel.IsShowData = isShowData;
                return imageBytes;
            });
        }
    }
}
