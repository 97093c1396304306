/*
 * Turns a given list of diagnosis records into display warning entries for a detail window; the
 * constructor fills the bindable list once from the records it receives.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVOTRA.UI.ViewModels
{
    public class HistoricalWarningDetailViewModel : WindowViewModelMainBase
    {
        /// <summary>
        ///Warning Info List
        /// </summary>
        private ObservableCollection<SystemWarningInfo> _WarningInfoList = new ObservableCollection<SystemWarningInfo>();
        public ObservableCollection<SystemWarningInfo> WarningInfoList
        {
            get { return _WarningInfoList; }
            set { SetProperty(ref _WarningInfoList, value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HistoricalWarningDetailViewModel(List<NngDiagnosis> nngDiagnoses)
        {
            GetDiagnosisInfoList(nngDiagnoses);
        }

        /// <summary>
        /// Get Diagnosis Info List
        /// </summary>
        public void GetDiagnosisInfoList(List<NngDiagnosis> nngDiagnoses)
        {
            // Clearing first means a repeated call replaces the entries instead of appending.
            // Entries keep the records' order, one per record, and a null list throws when Count
            // is read.
            WarningInfoList.Clear();
            for (int i = 0; i < nngDiagnoses.Count; i++)
            {
                WarningInfoList.Add(NngMutualInfoHelper.GetSystemWarningInfo(nngDiagnoses[i]));
            }
        }
    }
}
