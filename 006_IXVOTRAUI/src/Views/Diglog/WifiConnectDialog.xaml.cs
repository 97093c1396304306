/*
 * Asks the user to connect or disconnect, showing only the button that matches isConnect and
 * playing a prompt sound if it is enabled. Each button handler stores its choice in Result and
 * closes the window through CloseWindow, so the caller reads Result after the dialog returns.
 */
#pragma warning disable

using System;
using System.Windows;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;

#nullable enable
namespace IXVOTRA.UI.Views.Diglog;

public partial class WifiConnectDialog : WindowBase
{
  /// <summary>
  /// Defaults to Cancel, so the dialog reports Cancel if it closes before any button handler runs.
  /// </summary>
  public ActionResult Result { get; set; } = ActionResult.Cancel;

  public WifiConnectDialog(string title, string message, bool isConnect)
    : base(false)
  {
    this.InitializeComponent();
    this.txbTitle.Text = title;
    this.txbMessage.Text = message;
    // Hidden rather than Collapsed keeps the space of the other button, so the visible button
    // keeps its place in the layout.
    if (isConnect)
    {
      this.btnConnect.Visibility = Visibility.Visible;
      this.btnDisconnect.Visibility = Visibility.Hidden;
    }
    else
    {
      this.btnConnect.Visibility = Visibility.Hidden;
      this.btnDisconnect.Visibility = Visibility.Visible;
    }
    if (!UserConfig.Instance.IsEnablePromptTone)
      return;
    SoundHelper.PlayShowDialog();
  }

  /// <summary>
  /// Every handler passes true here, so DialogResult cannot tell the choices apart; only Result
  /// can.
  /// </summary>
  private void CloseWindow(bool result)
  {
    this.DialogResult = new bool?(result);
    this.WindowClosed((object) this, (EventArgs) null);
  }

  private void btnCancel_Click(object sender, RoutedEventArgs e)
  {
    this.Result = ActionResult.Cancel;
    this.CloseWindow(true);
  }

  private void btnConnect_Click(object sender, RoutedEventArgs e)
  {
    this.Result = ActionResult.Connect;
    this.CloseWindow(true);
  }

  private void btnDisconnect_Click(object sender, RoutedEventArgs e)
  {
    this.Result = ActionResult.DisConnect;
    this.CloseWindow(true);
  }

  private void btDelete_Click(object sender, RoutedEventArgs e)
  {
    // Delete is reported the same way as the other choices: through Result, with DialogResult
    // true.
    this.Result = ActionResult.Delete;
    this.CloseWindow(true);
  }
}
