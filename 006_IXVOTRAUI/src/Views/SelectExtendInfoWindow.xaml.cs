/*
 * Selection window that attaches its view model and keeps touch panning at a scroll boundary from
 * moving the whole window.
 */
using Framework;
using IXVOTRA.Common;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;

/// <summary>
/// SelectExtendInfoWindow.xaml 的交互逻辑
/// </summary>
public partial class SelectExtendInfoWindow : SettingWindow
{
    public SelectExtendInfoWindow() : base(false)
    {
        InitializeComponent();
        _ViewModel = new SelectExtendInfoViewModel();
    }

    private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
    {
        // Marking the feedback handled suppresses WPF's window bounce at the scroll limit.
        e.Handled = true;
    }
}
