/*
 * Displays a running pressure-leak test and can capture its chart as PNG bytes. The constructor
 * hands the window to its view model through RunningWindow. GetChartImage renders the chartGrid
 * element on the UI thread and briefly turns off the view model's IsShowData while it does so.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Configuration;

namespace IXVOTRA.UI
{
    /// <summary>
    /// PressureLeakRunningWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PressureLeakRunningWindow : SettingWindow
    {
        public PressureLeakRunningWindow(PressureLeakRunningViewModel viewModel) : base(false)
        {
            InitializeComponent();
            this._ViewModel = viewModel;
            // Gives the view model a reference back to this window.
            viewModel.RunningWindow = this;
        }

        public byte[] GetChartImage()
        {
            // Dispatcher.Invoke runs the capture on the UI thread and waits for it, so a caller on
            // any thread receives the bytes directly.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                PressureLeakRunningViewModel viewModel = this._ViewModel as PressureLeakRunningViewModel;
                bool isShowData = viewModel.IsShowData;
                // IsShowData is switched off for the capture, then restored to its saved value
                // afterwards.
                viewModel.IsShowData = false;

                // 创建DrawingVisual
                DrawingVisual drawingVisual = new DrawingVisual();
                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    // Drawing the grid through a VisualBrush at (0,0) captures it from its own
                    // origin, not at its offset inside the window.
                    VisualBrush brush = new VisualBrush(chartGrid) { Stretch = Stretch.None };
                    drawingContext.DrawRectangle(brush, null, new Rect(0, 0, chartGrid.ActualWidth, chartGrid.ActualHeight));
                }


                // 渲染DrawingVisual到RenderTargetBitmap
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)chartGrid.ActualWidth, (int)chartGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                // At 96 DPI the pixel size equals the grid's layout size truncated, so an 800.6 by
                // 400 grid gives an 800 by 400 bitmap; the grid must already be laid out.
                renderBitmap.Render(drawingVisual);

                byte[] imageBytes;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The rendered frame is encoded as PNG into memory and returned as a byte
                    // array.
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
