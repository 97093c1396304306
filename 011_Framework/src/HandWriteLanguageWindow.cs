/*
 * Code-behind for the handwriting-language window, which loads its markup and gives it a new
 * HandWriteLanguageViewModel.
 */
namespace Framework
{
    /// <summary>
    /// 手写语言
    /// </summary>
    public partial class HandWriteLanguageWindow : SettingWindow
    {

        public HandWriteLanguageWindow() : base(false)
        {
            InitializeComponent();
            this._ViewModel = new HandWriteLanguageViewModel();
        }

    }
}
