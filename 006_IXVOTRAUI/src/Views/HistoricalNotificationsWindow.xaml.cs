/*
 * Shows historical notifications and copies them to a USB drive picked from a menu. Left-clicking
 * egSwitchUDisk shows a modal warning when SystemStatusManager reports no drive online. Otherwise
 * cmSwitchUDisk is rebuilt from the drives the system API returns and opened beside the element.
 * Each item keeps its drive path in Tag, which the click handler passes to the view model's Copy.
 */
using Configuration;
using Framework;
using IXVOTRA.UI.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;
/// <summary>
/// HistoricalNotificationsWindow.xaml 的交互逻辑
/// </summary>
public partial class HistoricalNotificationsWindow : SettingWindow
{

    public HistoricalNotificationsWindow() : base(false)
    {
        InitializeComponent();
        _ViewModel = new HistoricalNotificationsViewModel();
    }

    private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        e.Handled = true;
    }

    private void egSwitchUDisk_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        var language = LanguageHelper.LanguageResource;
        if (!SystemStatusManager.Instance.UDiskIsOnline)
        {
            WarningInfoDialog warningInfo = new WarningInfoDialog(language["LAN_Tip"], language["LAN_CopyUDiskIsOfflineTip"], true);
            warningInfo.ShowDialog();
        }
        else
        {
            RefreshUDiskContextMenu();
            cmSwitchUDisk.PlacementTarget = egSwitchUDisk;
            cmSwitchUDisk.Placement = PlacementMode.Left;
            // The negative offset moves the menu 20 units further left of the element's left edge.
            cmSwitchUDisk.HorizontalOffset = -20;
            cmSwitchUDisk.IsOpen = true;
        }
    }

    private void egSwitchUDisk_Initialized(object sender, EventArgs e)
    {
        // With no ContextMenu on the element, a right-click opens nothing, so the menu appears
        // only from the left-click handler.
        egSwitchUDisk.ContextMenu = null;
    }

    private void RefreshUDiskContextMenu()
    {
        cmSwitchUDisk.Items.Clear();
        var language = LanguageHelper.LanguageResource;
        var uDiskList = IXVOTRA.NngClient.API.SystemAPI.GetUDisks();
        var uDisks = uDiskList.OrderBy(o => o).ToList();
        for (int i = 0; i < uDisks.Count; i++)
        {
            MenuItem item = new MenuItem();
            // Only the path's first character is shown: a path "E:\" yields the localized label,
            // the colon text, a space and "E".
            item.Header = language["LAN_CopyToMobileUsbStick"] + language["LAN_Colon"] + " " + uDisks[i].Substring(0, 1);
            item.Tag = uDisks[i];
            item.Style = FindResource("UDiskMenuItem") as System.Windows.Style;
            item.Click += MenuItem_Click;
            cmSwitchUDisk.Items.Add(item);
        }
    }

    private void MenuItem_Click(object sender, RoutedEventArgs e)
    {
        var menuItem = sender as MenuItem;
        var selectedUDisk = menuItem.Tag.ToString();
        Task.Run(() =>
        {
            // Copy is queued back onto the UI dispatcher, so it runs on the UI thread after this
            // click has finished.
            Dispatcher.BeginInvoke(() =>
            {
                (_ViewModel as HistoricalNotificationsViewModel).Copy(selectedUDisk);
            });
        });
    }
}
