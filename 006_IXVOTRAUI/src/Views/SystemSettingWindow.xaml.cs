/*
 * Code-behind for a tool window whose view model receives the window itself. When the window has
 * loaded, it is forced to the foreground and its rendered size is logged.
 */
#pragma warning disable

using System.Windows;
using System.Windows.Interop;
using Framework;
using Obdalio.OS.Native;
using IXVOTRA.DataCenter;
using IXVOTRA.UI.ViewModels;

#nullable enable
namespace IXVOTRA.UI.Views;

public partial class SystemSettingWindow : ToolWindow
{
  public SystemSettingWindow()
  {
    this.InitializeComponent();
    this._ViewModel = new SystemSettingViewModel(this);
  }

  private void SystemSettingWindow_Loaded(object sender, RoutedEventArgs e)
  {
    // By Loaded the native window exists, so the helper returns a real handle for the foreground
    // call.
    WindowInteropHelper windowInteropHelper = new WindowInteropHelper((Window) this);
    NativeMethods.ForceForegroundWindow(windowInteropHelper.Handle);
    ProgramLogHelper.Info("SystemSettingWindow-Width:" + this.ActualWidth.ToString() + ", Height:" + this.ActualHeight.ToString(), "UI");
  }
}
