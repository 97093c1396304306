/*
 * Draws a LiveCharts cartesian chart off-screen with SkiaSharp and shows the result as a WPF
 * bitmap. The four dependency properties hold the chart's inputs. A one-second timer, started on
 * Loaded and stopped on Unloaded, calls Render. Render copies those inputs onto a single reused
 * SKCartesianChart, encodes the drawing as PNG and sets it as the Image Source. Setting a property
 * does not redraw on its own; the next tick picks it up.
 */
using LiveChartsCore;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.SKCharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace IXVOTRA.UI.Util
{
    /// <summary>
    /// Shows a LiveCharts cartesian chart as an image drawn by SkiaSharp (the LiveCharts WPF
    /// control is not available). The chart is drawn again every second while the image is
    /// loaded, so series that grow during a test are followed.
    /// </summary>
    public class CartesianChartImage : Image
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChartImage));
        public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(nameof(XAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChartImage));
        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(nameof(YAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChartImage));
        public static readonly DependencyProperty DrawMarginFrameProperty = DependencyProperty.Register(nameof(DrawMarginFrame), typeof(DrawMarginFrame), typeof(CartesianChartImage));

        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher of the thread that builds the control, so
        /// Render can read dependency properties and set Source directly.
        /// </summary>
        private readonly DispatcherTimer _Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private readonly SKCartesianChart _Chart = new SKCartesianChart();

        public CartesianChartImage()
        {
            _Timer.Tick += (s, e) => Render();
            Loaded += (s, e) => _Timer.Start();
            Unloaded += (s, e) => _Timer.Stop();
        }

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IEnumerable<ICartesianAxis> XAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(XAxesProperty);
            set => SetValue(XAxesProperty, value);
        }

        public IEnumerable<ICartesianAxis> YAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(YAxesProperty);
            set => SetValue(YAxesProperty, value);
        }

        public DrawMarginFrame DrawMarginFrame
        {
            get => (DrawMarginFrame)GetValue(DrawMarginFrameProperty);
            set => SetValue(DrawMarginFrameProperty, value);
        }

        /// <summary>
        /// The image takes the size the layout gives its parent, so it is drawn only once that
        /// size is known.
        /// </summary>
        private void Render()
        {
            var parent = Parent as FrameworkElement;
            // Render does nothing if any of these hold: a series or axis list is unset, the parent
            // is not a FrameworkElement, or the parent is under one pixel wide or high.
            // DrawMarginFrame is passed on even when unset.
            if (Series == null || XAxes == null || YAxes == null || parent == null || parent.ActualWidth < 1 || parent.ActualHeight < 1)
                return;

            // The size is truncated to whole pixels, so a 300.7 by 200.2 parent gives a 300 by 200
            // chart.
            _Chart.Width = (int)parent.ActualWidth;
            _Chart.Height = (int)parent.ActualHeight;
            _Chart.Series = Series;
            _Chart.XAxes = XAxes;
            _Chart.YAxes = YAxes;
            _Chart.DrawMarginFrame = DrawMarginFrame;

            // The Skia image and its PNG data are disposed at the end of each frame.
            using (SKImage image = _Chart.GetImage())
            using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole stream during EndInit, and ToArray copies the PNG
                // bytes, so the bitmap outlives the disposed SKData.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = new MemoryStream(data.ToArray());
                bitmap.EndInit();
                Source = bitmap;
            }
        }
    }
}
