/*
 * Shows a title, a success or error icon and a message built from a code and a countdown of
 * seconds, with an optional prompt sound. A one-second WinForms timer lowers the count, rewrites
 * the message on each tick and closes the window when the count is used up. The OK button stops
 * the timer and closes the window early.
 */
#pragma warning disable

using System;
using System.Windows;
using Configuration;
using Framework;
using MaterialDesignThemesBase;

#nullable enable
namespace IXVOTRA.UI.Views.Diglog;

public partial class CloudServiceVerifyWindow : WindowBase
{
  private System.Windows.Forms.Timer _Timer;
  /// <summary>
  /// Seconds still shown in the message; each timer tick lowers it by one.
  /// </summary>
  private int _Count;
  private string _Code;

  public CloudServiceVerifyWindow(
    string title,
    string message,
    int validTime,
    bool isSuccess = true)
    : base(false)
  {
    this.InitializeComponent();
    this.txbTitle.Text = title;
    this._Code = message;
    this._Count = validTime;
    if (isSuccess)
    {
      this.imgSuccess.Visibility = Visibility.Visible;
      this.imgError.Visibility = Visibility.Hidden;
    }
    else
    {
      this.imgSuccess.Visibility = Visibility.Hidden;
      this.imgError.Visibility = Visibility.Visible;
    }
    if (UserConfig.Instance.IsEnablePromptTone)
      SoundHelper.PlayShowDialog();
    LanguageResource languageResource = LanguageHelper.LanguageResource;
    // The message is filled from the localized "LAN_bindCodeInfo" format with the code and the
    // starting count, so it shows before the first tick.
    this.txbMessage.Text = string.Format(languageResource["LAN_bindCodeInfo"], (object) this._Code, (object) this._Count);
    this.UpdateValidTime();
  }

  private void UpdateValidTime()
  {
    // With a count of zero or less, no timer is created, so the window stays open until OK is
    // pressed; the null check prevents a second timer from being attached.
    if (this._Count <= 0 || this._Timer != null)
      return;
    this._Timer = new System.Windows.Forms.Timer()
    {
      Enabled = true,
      Interval = 1000
    };
    this._Timer.Tick += new EventHandler(this.Timer_Tick);
    this._Timer.Start();
  }

  /// <summary>
  /// Example with validTime 3: the ticks show 2, 1 and 0, and the fourth tick closes the window,
  /// about four seconds after it opens.
  /// </summary>
  private void Timer_Tick(object sender, EventArgs e) => this.Dispatcher.Invoke((Action) (() =>
  {
    LanguageResource languageResource = LanguageHelper.LanguageResource;
    if (this._Count > 0)
    {
      --this._Count;
      this.txbMessage.Text = string.Format(languageResource["LAN_bindCodeInfo"], (object) this._Code, (object) this._Count);
    }
    else
    {
      this._Timer?.Stop();
      this.Close();
    }
  }));

  private void btnOK_Click(object sender, RoutedEventArgs e)
  {
    this._Timer?.Stop();
    this.Close();
  }
}
