/*
 * Base for settings pages. It picks one of two style keys from a flag fixed at construction and,
 * unlike the tool and range bases, always calls the parameterless WindowBase constructor.
 */
namespace Framework
{
    /// <summary>
    /// 设置页面窗口基类
    /// </summary>
    public class SettingWindow : WindowBase
    {
        /// <summary>
        /// 是否使用带页面背景的样式
        /// </summary>
        private readonly bool _IsNeedBackGround;

        public SettingWindow() : this(false)

        {

        }


        public SettingWindow(bool isNeedBackGround = false) : base()
        {
            _IsNeedBackGround = isNeedBackGround;
        }

        /// <summary>
        /// 窗口样式key
        /// </summary>
        protected override string WindowStyleResourcesKey
        {
            get { return _IsNeedBackGround ? "SettingWindowBackGround" : "SettingWindow"; }
        }
    }
}
