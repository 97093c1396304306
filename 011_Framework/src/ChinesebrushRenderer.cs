/*
 * A DynamicRenderer that draws live ink by stamping a brush-tip image along the stylus path.
 * OnDrawingAttributesReplaced builds the tip: a 90×90 square in the stroke color, masked by a PNG
 * taken from a resource assembly loaded from the application's base directory, then rendered to a
 * frozen bitmap. OnDraw then steps one unit at a time between consecutive stylus points and draws
 * that bitmap at each step. Points that lie closer together get larger stamps. OnDraw relies on
 * imageSource having been built first, and in design mode it never is.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Framework
{
    /// <summary>
    /// 毛笔笔迹渲染器
    /// </summary>
    public class ChinesebrushRenderer : DynamicRenderer
    {
        /// <summary>
        /// Brush-tip bitmap built by OnDrawingAttributesReplaced and drawn by OnDraw; null until
        /// attributes are first replaced.
        /// </summary>
        private ImageSource imageSource;
        /// <summary>
        /// 墨跡尺寸
        /// </summary>
        private readonly double width = 16;
        private Color _strokeColor = Colors.Black;
        /// <summary>
        /// The color is only used the next time OnDrawingAttributesReplaced rebuilds the tip.
        /// </summary>
        public ChinesebrushRenderer(Color strokeColor)
        {
            _strokeColor = strokeColor;
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        protected override void OnDrawingAttributesReplaced()//重新加载属性时
        {
            // In the designer, the resource assembly is not loaded and no tip is built.
            if (DesignerProperties.GetIsInDesignMode(Element)) return;

            base.OnDrawingAttributesReplaced();
            DrawingVisual drawingVisual = new DrawingVisual();
            // Pixel size of the tip bitmap; OnDraw scales it down to each stamp size.
            int dim = 90;
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                // The assembly is loaded by file path next to the executable, so this throws if
                // that file is absent.
                var embbededRes = Path.Combine(dir, "WES7.dll");
                var assembly = Assembly.LoadFile(embbededRes);
                using (var stream = assembly.GetManifestResourceStream("WES7.KeyBoard.HandWrite.pen.png"))
                {
                    ImageBrush imageBrush = new ImageBrush();
                    ImageSourceConverter imageSourceConverter = new ImageSourceConverter();
                    imageBrush.ImageSource = (ImageSource)imageSourceConverter.ConvertFrom(stream);
                    // The PNG's alpha is used as a mask, so the colored rectangle below shows only
                    // where the image is opaque, giving the brush-tip shape.
                    drawingContext.PushOpacityMask(imageBrush);
                }
                drawingContext.DrawRectangle(new SolidColorBrush(_strokeColor), null, new Rect(0, 0, dim, dim));
                drawingContext.Close();
            }
            // At 96 DPI the 90-pixel bitmap is also 90 device-independent units.
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(dim, dim, 96, 96, PixelFormats.Pbgra32);
            renderBitmap.Render(drawingVisual);
            imageSource = BitmapFrame.Create(renderBitmap);
            imageSource.Freeze(); // the image is usable in another thread
        }

        /// <summary>
        /// OnDraw
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="stylusPoints"></param>
        /// <param name="geometry"></param>
        /// <param name="fillBrush"></param>
        protected override void OnDraw(DrawingContext drawingContext,StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            // Infinite coordinates mark "no previous point", so the first stylus point is stamped
            // once where it lies.
            Point prevPoint = new Point(double.NegativeInfinity, double.NegativeInfinity); ;
            Point curPoint = new Point(0, 0);

            // 逐点移动位置
            double lengthLimit = width + 20;
            for (int j = 0; j < stylusPoints.Count; j++)
            {
                curPoint = (Point)stylusPoints[j];
                Vector v = prevPoint - curPoint;
                // Unit direction from the previous point to the current one. For the first point
                // this is NaN, but it is not used because the infinity check below picks curPoint.
                var stepX = (curPoint.X - prevPoint.X) / v.Length;
                var stepY = (curPoint.Y - prevPoint.Y) / v.Length;
                var dim = width;
                // Stamp size is 36 minus the gap, but never below 16. A gap of 5 gives 31, while a
                // gap of 25 gives 16, so slow strokes look thicker.
                if ((lengthLimit - v.Length) > width)
                    dim = lengthLimit - v.Length;
                // Draws about one stamp per unit of distance: a gap of 3.4 gives 4 stamps. A
                // repeated point, with a gap of 0, draws nothing.
                for (int i = 0; i < v.Length; i++)
                {
                    var x = curPoint.X;
                    var y = curPoint.Y;
                    // prevPoint advances by one unit step each pass, so the stamps walk toward
                    // curPoint from the last stamp drawn.
                    if (!double.IsInfinity(prevPoint.X) && !double.IsInfinity(prevPoint.Y))
                    {
                        x = prevPoint.X + stepX;
                        y = prevPoint.Y + stepY;
                    }
                    drawingContext.DrawImage(imageSource, new Rect(x - dim / 2, y - dim / 2, dim, dim));
                    prevPoint = new Point(x, y);
                    // The first point has an infinite gap, so the loop stops after its single
                    // stamp.
                    if (double.IsInfinity(v.Length))
                    {
                        break;
                    }
                }
            }
        }
    }
}
