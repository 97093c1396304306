/*
 * Builds the list of log entries a role may open and handles clicks on them. Manufacturers get the
 * operation-log entry plus two overpressure entries, and other roles get the operation-log entry
 * alone. A click is routed by the entry's CommandParameter string. The operation-log action opens
 * the historical notifications window as a modal dialog, setting its view model up differently
 * depending on the role.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class SystemLogViewModel : WindowViewModelBase
    {
        #region 命令

        public ICommand ClickCommand { get; private set; }

        #endregion

        #region 属性

        public ObservableCollection<ShowSetting> SystemShowSettings { get => _SystemShowSettings; set => SetProperty(ref _SystemShowSettings, value); }
        ObservableCollection<ShowSetting> _SystemShowSettings = new ObservableCollection<ShowSetting>();

        #endregion

        /// <summary>
        /// The role is set once at construction and decides both which entries are listed and how
        /// the history window is configured.
        /// </summary>
        private NngCalibrationRole _Role;


        public SystemLogViewModel(NngCalibrationRole role)
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            
            _Role = role;
            // The list is filled in the constructor so the entries exist before the view binds to
            // them.
            RefreshShowContent();
        }

        private void RefreshShowContent()
        {
            var Lres = Configuration.LanguageHelper.LanguageResource;
            // Existing entries are cleared first so that calling this again does not add
            // duplicates.
            if (SystemShowSettings.Count > 0) SystemShowSettings.Clear();
            if (_Role == NngCalibrationRole.Manufacturer)
            {
                SystemShowSettings.Add(new ShowSetting { Name = Lres["LAN_SystemOperationLog"], CommandParameter = "SystemOperationLog" });
                // The two overpressure entries use literal, unlocalized names that are identical
                // to their CommandParameter values.
                SystemShowSettings.Add(new ShowSetting { Name = "Overpressure_PML", CommandParameter = "Overpressure_PML" });
                SystemShowSettings.Add(new ShowSetting { Name = "Overpressure_PMH", CommandParameter = "Overpressure_PMH" });
            }
            else
            {
                SystemShowSettings.Add(new ShowSetting { Name = Lres["LAN_SystemOperationLog"], CommandParameter = "SystemOperationLog" });
            }
        }

        private void Click(ShowSetting obj)
        {
            // The `as string` cast yields null for a non-string parameter, which matches no case.
            // An unmatched parameter therefore does nothing.
            switch (obj.CommandParameter as string)
            {
                case "SystemOperationLog":
                    OpenSystemOperationLog();
                    break;
            }
        }
        private void OpenSystemOperationLog()
        {
            if (_Role == NngCalibrationRole.Manufacturer)
            {
                // For manufacturers, the history view model also receives the role and loads its
                // list through GetDiagnosisInfoList before the modal dialog opens.
                var diagnosisWindow = new HistoricalNotificationsWindow();
                (diagnosisWindow._ViewModel as HistoricalNotificationsViewModel).Title = Configuration.LanguageHelper.LanguageResource["LAN_SystemOperationLog"];
                (diagnosisWindow._ViewModel as HistoricalNotificationsViewModel)._Role = _Role;
                (diagnosisWindow._ViewModel as HistoricalNotificationsViewModel)._IsSystemOperationLog = true;
                (diagnosisWindow._ViewModel as HistoricalNotificationsViewModel).GetDiagnosisInfoList();
                diagnosisWindow.ShowDialog();
            }
            else
            {
                // For other roles, only the title and the system-log flag are set here; the role
                // is not passed and no list load is called before showing.
                var diagnosisWindow = new HistoricalNotificationsWindow();
                (diagnosisWindow._ViewModel as HistoricalNotificationsViewModel).Title = Configuration.LanguageHelper.LanguageResource["LAN_SystemOperationLog"];
                (diagnosisWindow._ViewModel as HistoricalNotificationsViewModel)._IsSystemOperationLog = true;
                // ShowDialog blocks until the history window is closed.
                diagnosisWindow.ShowDialog();
            }
        }
    }

}
