/*
 * Shows and toggles whether this computer accepts Remote Desktop connections by reading and
 * writing the Terminal Server registry value in HKLM. The constructor reads the current state
 * once. Each Switch writes the opposite state and flips IsOpen only after the write succeeds, so
 * the toggle stays in step with the registry.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.MasterStyle;
using Microsoft.Win32;
using System;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Allows or denies remote desktop connections to this computer (the Windows Terminal Server
    /// setting fDenyTSConnections).
    /// </summary>
    public class RemoteDesktopSharingViewModel : WindowViewModelBase
    {
        private const string TerminalServerKey = @"SYSTEM\CurrentControlSet\Control\Terminal Server";
        private const string DenyConnectionsValue = "fDenyTSConnections";

        private bool _IsOpen;
        public bool IsOpen
        {
            get => _IsOpen;
            set => SetProperty(ref _IsOpen, value);
        }

        public ICommand SwitchCommand { get; private set; }

        public RemoteDesktopSharingViewModel()
        {
            SwitchCommand = new RelayCommand(Switch);
            using RegistryKey key = Registry.LocalMachine.OpenSubKey(TerminalServerKey);
            // A value of 0 means connections are allowed. When the value is absent, GetValue
            // returns the default 1, which shows as closed.
            IsOpen = Convert.ToInt32(key?.GetValue(DenyConnectionsValue, 1)) == 0;
        }

        private void Switch()
        {
            try
            {
                using RegistryKey key = Registry.LocalMachine.CreateSubKey(TerminalServerKey);
                // Writing to HKLM normally needs administrator rights. Without them an exception
                // is thrown, IsOpen is left unchanged, and the failure dialog is shown.
                key.SetValue(DenyConnectionsValue, IsOpen ? 1 : 0, RegistryValueKind.DWord);
                // IsOpen is flipped only after SetValue has succeeded.
                IsOpen = !IsOpen;
            }
            catch (Exception)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                new InformationDialog(language["LAN_RemoteDesktopSharing"], CombineMultiLanguage(new System.Collections.Generic.List<string> { language["LAN_Save"], language["LAN_Failed"] }), false).ShowDialog();
            }
        }
    }
}
