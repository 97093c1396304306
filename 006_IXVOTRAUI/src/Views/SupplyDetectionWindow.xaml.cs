/*
 * Supply detection window that shows an animation matching the current theme. The view model
 * receives RefreshTheme as a callback so it can run it again later, and the constructor also calls
 * it once to set the initial image.
 */
using Framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views;

/// <summary>
/// SupplyDetectionWindow.xaml 的交互逻辑
/// </summary>
public partial class SupplyDetectionWindow : SettingWindow
{
    public SupplyDetectionWindow() : base(false)
    {
        InitializeComponent();
        _ViewModel = new SupplyDetectionViewModel();
        _ViewModel.RefreshThemeAction = RefreshTheme;
        RefreshTheme();
    }

    private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
    {
        MediaElement ele = (MediaElement)sender;
        // When the media ends, this moves the playback position back to the one-second mark rather
        // than to zero.
        ele.Position = new TimeSpan(0, 0, 1);

    }

    private void RefreshTheme()
    {
        if (Configuration.UserConfig.Instance.Theme == ThemeType.Dark)
        {
            metSupply.Source = new Uri("Resources/Images/SupplyDetection_Dark.gif", UriKind.Relative);
        }
        else
        {
            // Every theme other than Dark gets the light image.
            metSupply.Source = new Uri("Resources/Images/SupplyDetection_Light.gif", UriKind.Relative);
        }
    }
}
