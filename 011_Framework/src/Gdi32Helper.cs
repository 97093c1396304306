/*
 * Captures the primary screen into a new bitmap the size of its bounds by copying screen pixels
 * through GDI+. On any error it logs the message under "UI" and returns null.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Framework
{
    /// <summary>
    /// 屏幕截图
    /// </summary>
    public static class Gdi32Helper
    {
        /// <summary>
        /// 截取主屏幕;失败时返回 null。调用者把图片保存到 fileName
        /// </summary>
        public static Bitmap CaptureFullScreen(string fileName)
        {
            try
            {
                var bounds = Screen.PrimaryScreen.Bounds;
                var bitmap = new Bitmap(bounds.Width, bounds.Height);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    // Pixels are copied from the screen's top-left corner to the bitmap origin;
                    // the returned Bitmap is owned by the caller, who must dispose it.
                    graphics.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                }
                return bitmap;
            }
            catch (System.Exception ex)
            {
                IXVOTRA.DataCenter.ProgramLogHelper.Error(ex.Message, "UI");
                return null;
            }
        }
    }
}
