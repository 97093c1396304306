/*
 * Base view model for windows that adds a control-center command. The constructor binds
 * ControlCenterCommand to ControlCenter, which plays the key tone when button tones are enabled in
 * the user settings. It then opens ControlCenterWindow modally, blocking until that window closes.
 * Subclasses may override ControlCenter.
 */
using Configuration;
using MaterialDesignThemesBase;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Framework;


namespace IXVOTRA.UI.MasterStyle
{
    /// <summary>
    /// ViewModel基类
    /// </summary>
    public class WindowViewModelBase : WindowViewModelMainBase
    {
        /// <summary>
        /// 控制中心
        /// </summary>
        public ICommand ControlCenterCommand { get; private set; }

        public WindowViewModelBase()
        {
            ControlCenterCommand = new RelayCommand(ControlCenter);
        }

        public virtual void ControlCenter()
        {
            if (UserConfig.Instance.IsEnableButtonTone)
                SoundHelper.PlayKeyTone();
            ControlCenterWindow controlCenterWindow = new ControlCenterWindow();
            controlCenterWindow.ShowDialog();
        }
    }
}
