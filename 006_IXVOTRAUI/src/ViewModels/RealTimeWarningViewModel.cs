/*
 * Keeps a live warning list in step with diagnosis collections pushed through
 * SystemAPI.LiveDiagnosisCollectionsChange, matching entries by exception code. Each update first
 * removes entries whose code is no longer reported, then adds an entry for each newly reported
 * code. All list edits go through the UI dispatcher. A command opens the historical notifications
 * window as a modal dialog.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class RealTimeWarningViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Item Info List
        /// </summary>
        private ObservableCollection<SystemWarningInfo> _ItemInfoList = new ObservableCollection<SystemWarningInfo>();
        public ObservableCollection<SystemWarningInfo> ItemInfoList
        {
            get { return _ItemInfoList; }
            set { SetProperty(ref _ItemInfoList, value); }
        }

        /// <summary>
        /// HisTorical Warnings Command
        /// </summary>
        public IRelayCommand HistoricalWarningsCommand { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public RealTimeWarningViewModel()
        {
            HistoricalWarningsCommand = new RelayCommand(HistoricalWarnings);
            // The handler may be raised on any thread, so it marshals its own list edits to the
            // dispatcher.
            SystemAPI.LiveDiagnosisCollectionsChange += SystemAPI_LiveDiagnosisCollectionsChange;
        }

        /// <summary>
        /// Set Live Diagnosis Collections
        /// </summary>
        /// <param name="nngLiveDiagnosis"></param>
        private void SystemAPI_LiveDiagnosisCollectionsChange(NngDiagnosisCollections nngLiveDiagnosis)
        {
            // A null update is ignored and the current list is kept.
            if (nngLiveDiagnosis != null)
            {
                var rd = LanguageHelper.LanguageResource;
                // Removals are collected from a copy and applied in one dispatcher call. For
                // example, a list with codes A and B and an update with B and C loses A, keeps the
                // existing B entry unchanged, and gains C.
                List<SystemWarningInfo> tempItemInfoList = new List<SystemWarningInfo>(ItemInfoList);
                List<SystemWarningInfo> clearItemInfoList = new List<SystemWarningInfo>();
                for (int i = 0; i < tempItemInfoList.Count; i++)
                {
                    if (nngLiveDiagnosis.DiagnosisList.Where(item => object.Equals(item.ExceptionCode, tempItemInfoList[i].ExceptionCode)).Count() == 0)
                    {
                        clearItemInfoList.Add(tempItemInfoList[i]);
                    }
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    for (int i = 0; i < clearItemInfoList.Count; i++)
                    {
                        ItemInfoList.Remove(clearItemInfoList[i]);
                    }
                });

                for (int i = 0; i < nngLiveDiagnosis.DiagnosisList.Count; i++)
                {
                    // Each add below runs through a blocking Invoke before the next record is
                    // checked. So if an update holds two records with the same code, the second
                    // finds the entry just added and is skipped.
                    SystemWarningInfo systemWarningInfo = ItemInfoList.FirstOrDefault(item => object.Equals(item.ExceptionCode, nngLiveDiagnosis.DiagnosisList[i].ExceptionCode));
                    if (systemWarningInfo == null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The lambda reads i, which is safe only because Invoke finishes
                            // before the loop moves on.
                            SystemWarningInfo nngMutualInfo = NngMutualInfoHelper.GetSystemWarningInfo(nngLiveDiagnosis.DiagnosisList[i]);
                            ItemInfoList.Add(nngMutualInfo);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Open historical Notifications
        /// </summary>
        private void HistoricalWarnings()
        {
            // The window's view model starts loading in its constructor; only the title is set
            // here, through a cast of _ViewModel, before the modal dialog is shown.
            HistoricalNotificationsWindow window = new HistoricalNotificationsWindow();
            (window._ViewModel as HistoricalNotificationsViewModel).Title = LanguageHelper.LanguageResource["LAN_HistoricalWarnings"];
            window.ShowDialog();

        }
    }
}
