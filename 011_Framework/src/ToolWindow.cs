/*
 * Base for tool pages: it supplies the "ToolWindow" style key and passes the source-initialize
 * flag, false by default, to WindowBase.
 */
namespace Framework
{
    /// <summary>
    /// 工具页面窗口基类(主页、设置菜单等)
    /// </summary>
    public class ToolWindow : WindowBase
    {
        public ToolWindow() : this(false)
        {
        }

        public ToolWindow(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
        }

        /// <summary>
        /// 窗口样式key
        /// </summary>
        protected override string WindowStyleResourcesKey
        {
            get { return "ToolWindow"; }
        }
    }
}
