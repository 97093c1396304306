/*
 * Starts Windows Remote Assistance with /novice, the mode in which this user invites a helper. If
 * the process cannot be started, a localized failure dialog is shown instead of letting the
 * exception escape.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Asks for remote assistance: starts Windows Remote Assistance to invite a helper.
    /// </summary>
    public class RemoteAssistanceViewModel : WindowViewModelBase
    {
        public ICommand StartCommand { get; private set; }

        public RemoteAssistanceViewModel()
        {
            StartCommand = new RelayCommand(Start);
        }

        private void Start()
        {
            try
            {
                // Process.Start throws if msra.exe cannot be found or launched. That case is
                // handled below.
                Process.Start("msra.exe", "/novice");
            }
            catch (Exception)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                new InformationDialog(language["LAN_RemoteAssistance"], language["LAN_Failed"], false).ShowDialog();
            }
        }
    }
}
