/*
 * Base for popup windows: it supplies the "RangeWindowBase" style key and passes the
 * source-initialize flag, false by default, to WindowBase.
 */
namespace Framework
{
    /// <summary>
    /// 弹窗基类(警告、锁屏、日期时间选择等)
    /// </summary>
    public class RangeWindowBase : WindowBase
    {
        public RangeWindowBase() : this(false)
        {
        }

        public RangeWindowBase(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
        }

        /// <summary>
        /// 窗口样式key
        /// </summary>
        protected override string WindowStyleResourcesKey
        {
            get { return "RangeWindowBase"; }
        }
    }
}
