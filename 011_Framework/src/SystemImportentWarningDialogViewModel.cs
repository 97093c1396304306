/*
 * Holds the warnings shown by the important-warning dialog and decides when they are dismissed.
 * LoadSystemWarningInfos replaces the list with entries built from diagnoses and, for the
 * DelayClose strategy, runs a background countdown. ConfirmCommand and the end of that countdown
 * both reach Cancel. Cancel sends every listed exception code to SystemAPI.SetIgnoreDiagnosisCode
 * and cancels the shared token source. That cancelled state is what lets the next DelayClose load
 * start a new countdown.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Framework
{
    public class SystemImportentWarningDialogViewModel : WindowViewModelMainBase
    {
        #region Properties

        /// <summary>
        /// 系统警告信息 Info
        /// </summary>
        public ObservableCollection<SystemWarningInfo> WarningInfoList
        {
            get => _WarningInfoList;
            set => SetProperty(ref _WarningInfoList, value);
        }

        /// <summary>
        /// 开门重要警告
        /// </summary>
        public bool IsImportentWarning
        {
            get => _IsImportentWarning;
            set => SetProperty(ref _IsImportentWarning, value);
        }

        /// <summary>
        /// 通过按钮(确定)
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }
        #endregion

        #region 字段
        /// <summary>
        /// Shared by loads and the countdown task; it is only ever replaced with a new instance,
        /// never reset, so each countdown keeps watching the source it started with.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource = new CancellationTokenSource();
        private ObservableCollection<SystemWarningInfo> _WarningInfoList = new ObservableCollection<SystemWarningInfo>();
        private bool _IsImportentWarning = false;
        #endregion

        #region 构造器
        public SystemImportentWarningDialogViewModel()
        {
            ConfirmCommand = new RelayCommand(Confirm);
        }

        /// <summary>
        /// 加载系统警告信息
        /// </summary>
        /// <param name="nngDiagnoses">NNG诊断信息</param>
        /// <param name="isImportent">重要警告</param>
        /// <param name="strategy">窗口展示策略</param>
        /// <param name="delay">延迟时间</param>
        public void LoadSystemWarningInfos(List<IXVOTRA.NngComm.BusinessModel.SysData.NngDiagnosis> nngDiagnoses, bool isImportent = false, WarningWindowStrategy strategy = WarningWindowStrategy.ManualClose, int delay = 0)
        {
            // The caller reloads on every live-data frame. A reload with the same codes keeps the
            // running countdown; other codes or another strategy stop it.
            if (strategy != WarningWindowStrategy.DelayClose || !WarningInfoList.Select(p => p.ExceptionCode).SequenceEqual(nngDiagnoses.Select(p => p.ExceptionCode)))
                _CancelTokenSource.Cancel();
            IsImportentWarning = isImportent;
            // The list is rebuilt even when the codes match, so the entries always come from the
            // latest diagnoses.
            WarningInfoList.Clear();
            for (int i = 0; i < nngDiagnoses.Count; i++)
            {
                WarningInfoList.Add(NngMutualInfoHelper.GetSystemWarningInfo(nngDiagnoses[i]));
            }

            // Taken when this load just cancelled the source or it was already cancelled by
            // Cancel; an empty first load matches the empty list, so no countdown starts.
            if (strategy == WarningWindowStrategy.DelayClose && _CancelTokenSource.IsCancellationRequested)
            {
                // A fresh source is made for each new countdown, so a cancel from an earlier load
                // does not stop it.
                _CancelTokenSource = new CancellationTokenSource();
                StartTiming(delay);
            }
        }

        /// <summary>
        /// 启动计时
        /// </summary>
        /// <param name="delay">延迟时间</param>
        private void StartTiming(int delay)
        {
            // The task watches the source that was current at start; a later load cancels that
            // source before replacing the field, which ends this countdown.
            CancellationTokenSource source = _CancelTokenSource;
            Task.Run(() =>
            {
                // Cancellation is checked once per second, so delay counts roughly whole seconds;
                // delay 3 sleeps three times before firing, and delay 0 or less fires at once.
                for (int i = 0; i < delay; i++)
                {
                    if (source.IsCancellationRequested)
                    {
                        return;
                    }
                    Thread.Sleep(1000);
                }
                // Runs on the UI thread, which owns WarningInfoList; the second check catches a
                // cancel that arrived during the last sleep.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!source.IsCancellationRequested)
                    {
                        Cancel();
                    }
                });
            });
        }
        #endregion

        #region 命令绑定

        private void Confirm()
        {
            // The relief dialog is shown without blocking, before the codes are ignored and the
            // countdown stopped.
            PressureReliefDialog dialog = new PressureReliefDialog();
            dialog.Show();
            Cancel();
        }
        #endregion

        #region OverLoad

        /// <summary>
        /// 取消操作
        /// </summary>
        protected override void Cancel()
        {
            // Duplicate codes are passed on as they are, and an empty list sends an empty code
            // list.
            List<int> exceptionCode = new List<int>();
            for (int i = 0; i < WarningInfoList.Count; i++)
            {
                exceptionCode.Add(WarningInfoList[i].ExceptionCode);
            }
            //将诊断忽略
            SystemAPI.SetIgnoreDiagnosisCode(exceptionCode);
            // Stops any running countdown and lets the next DelayClose load start a new one, even
            // with the same codes.
            _CancelTokenSource.Cancel();
        }
        #endregion

    }
}
