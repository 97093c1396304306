/*
 * Configuration window whose view model is built from the name argument. The name is passed
 * through unchanged after the markup loads.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views;

/// <summary>
/// Interaction logic for ProtocolConfigWindow.xaml
/// </summary>
public partial class ProtocolConfigWindow : SettingWindow
{
    public ProtocolConfigWindow(string name) : base(false)
    {
        InitializeComponent();
        _ViewModel = new ProtocolConfigViewModel(name);
    }
}
