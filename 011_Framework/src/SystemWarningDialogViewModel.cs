/*
 * Backs the system warning dialog: it keeps the warnings shown, reloads them from diagnoses, and
 * dismisses them by ignoring the listed exception codes. The constructor fills the list with fixed
 * entries, so the first load compares its codes against those entries and then replaces them. For
 * the DelayClose strategy, LoadSystemWarningInfos can start a background countdown. The end of
 * that countdown, ConfirmCommand and a successful VentCommand all run Confirm, which sends the
 * codes to SystemAPI.SetIgnoreDiagnosisCode and cancels the shared token source. Vent first calls
 * ControllerAPI.SetExhaust and, if that fails, only shows an error dialog.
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
    public class SystemWarningDialogViewModel:WindowViewModelMainBase
    {
        #region Properties

        /// <summary>
        /// 系统警告信息 Info
        /// </summary>
        public ObservableCollection<SystemWarningInfo>WarningInfoList
        {
            get =>_WarningInfoList;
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

        /// <summary>
        /// 通过按钮(排气)
        /// </summary>
        public ICommand VentCommand { get; private set; }
        #endregion

        #region 字段
        /// <summary>
        /// Shared by loads and the countdown task; it is only replaced with a new instance, never
        /// reset, so each countdown keeps the source it started with.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource = new CancellationTokenSource();
        private ObservableCollection<SystemWarningInfo> _WarningInfoList = new ObservableCollection<SystemWarningInfo>();
        private bool _IsImportentWarning = false;
        #endregion

        #region 构造器

        public SystemWarningDialogViewModel()
        {
            ConfirmCommand = new RelayCommand(Confirm);
            VentCommand = new RelayCommand(Vent);
            // Runs after both commands exist; until a load arrives, Confirm would ignore the codes
            // 201, 202 and 999 taken from these entries.
            InitSystemWarningInfos();
        }

        /// <summary>
        /// 加载系统警告信息
        /// </summary>
        /// <param name="nngDiagnoses">NNG诊断信息</param>
        /// <param name="isImportent">重要警告</param>
        /// <param name="strategy">窗口展示策略</param>
        /// <param name="delay">延迟时间</param>
        public void LoadSystemWarningInfos(List<IXVOTRA.NngComm.BusinessModel.SysData.NngDiagnosis> nngDiagnoses, bool isImportent=false,WarningWindowStrategy strategy=WarningWindowStrategy.ManualClose,int delay = 0)
        {
            // The caller reloads on every live-data frame. A reload with the same codes keeps the
            // running countdown; other codes or another strategy stop it.
            if (strategy != WarningWindowStrategy.DelayClose || !WarningInfoList.Select(p => p.ExceptionCode).SequenceEqual(nngDiagnoses.Select(p => p.ExceptionCode)))
                _CancelTokenSource.Cancel();
            IsImportentWarning = isImportent;
            // Rebuilt even when the codes match, so the entries always come from the latest
            // diagnoses.
            WarningInfoList.Clear();
            for (int i = 0; i < nngDiagnoses.Count; i++)
            {
                WarningInfoList.Add(NngMutualInfoHelper.GetSystemWarningInfo(nngDiagnoses[i]));
            }

            // Taken when this load just cancelled the source or Confirm had already cancelled it;
            // because of the fixed entries, a first DelayClose load starts a countdown unless its
            // codes are exactly 201, 202, 999, 999, 999.
            if(strategy== WarningWindowStrategy.DelayClose && _CancelTokenSource.IsCancellationRequested)
            {
                // A new source for each new countdown keeps an earlier cancel from stopping it.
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
            // The task watches the source current at start; a later load cancels that source
            // before replacing the field, which ends this countdown.
            CancellationTokenSource cancelTokenSource = _CancelTokenSource;
            Task.Run(() =>
            {
                // Checked once per second, so delay counts roughly whole seconds; delay 3 sleeps
                // three times before firing, and delay 0 or less fires at once.
                for (int i = 0; i < delay; i++)
                {
                    if (cancelTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                    Thread.Sleep(1000);
                }
                // Runs on the UI thread, which owns WarningInfoList; here expiry runs Confirm, and
                // the re-check catches a cancel that arrived during the last sleep.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!cancelTokenSource.IsCancellationRequested)
                    {
                        Confirm();
                    }
                });
            });
        }

        /// <summary>
        /// 初始化系统警告信息
        /// </summary>
        void InitSystemWarningInfos()
        {
            // The resource strings are read once here, so these entries keep the language that was
            // current at construction.
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            // Status text chains the set-point label, a colon, the "xxx" kPa text, a comma, the
            // real-pressure label, a colon and the "yyy" kPa text, each pair joined by
            // CombineMultiLanguage; the disposal steps are numbered 1 to 4.
            WarningInfoList.Add(new SystemWarningInfo()
            {
                ExceptionCode = 201,
                TitleText = languageResource["LiquidDiagnosis_" + 201.ToString()],
                StatusText = languageResource["LiquidDiagnosis_SetPoint"] +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Colon"], $"{ "xxx" } kPa" }) +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Comma"], languageResource["LiquidDiagnosis_RealPressure"] }) +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Colon"], $"{ "yyy" } kPa" }),
                DisposalTextList = new List<string>
                {
                    $"1.{ languageResource["LiquidDiagnosis_Disposal_PressureSmall"] }",
                    $"2.{ languageResource["LiquidDiagnosis_Disposal_Leakage"] }",
                    $"3.{ languageResource["LiquidDiagnosis_Disposal_AutoTune"] }",
                    $"4.{ languageResource["LiquidDiagnosis_Disposal_ContactCompany"] }",
                },
            });

            // Follows the same pattern as code 201, adds a Pin segment followed by "zzz", and
            // lists five numbered disposal steps.
            WarningInfoList.Add(new SystemWarningInfo()
            {
                ExceptionCode = 202,
                TitleText = languageResource["LiquidDiagnosis_" + 202.ToString()],
                StatusText = languageResource["LiquidDiagnosis_SetPoint"] +
                CombineMultiLanguage(new List<string> { $"{languageResource["LAN_Colon"]}", $"{ "xxx"} kPa" }) +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Comma"], languageResource["LiquidDiagnosis_RealPressure"] }) +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Colon"], $"{ "yyy" } kPa" }) +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Comma"], "Pin" }) +
                CombineMultiLanguage(new List<string> { languageResource["LAN_Colon"], "zzz" }),
                DisposalTextList = new List<string>
                {
                    $"1.{ languageResource["LiquidDiagnosis_Disposal_Lever"] }",
                    $"2.{ languageResource["LiquidDiagnosis_Disposal_Leakage"] }",
                    $"3.{ languageResource["LiquidDiagnosis_Disposal_Pump"] }",
                    $"4.{ languageResource["LiquidDiagnosis_Disposal_AutoTune"] }",
                    $"5.{ languageResource["LiquidDiagnosis_Disposal_ContactCompany"] }",
                },
            });

            // Three entries share code 999 and differ only in visibility: this one hides the
            // status, the next hides the disposal steps, and the last hides both.
            WarningInfoList.Add(new SystemWarningInfo() { ExceptionCode = 999, TitleText = "ddddddddaedakfheliufhliahfuliufhfhfhfhfhfhfhfhuiaghfgeybbbbbbbal", StatusText = "ddddddddaedakfheliufhliahfuliufhfhfhfhfhfhfhfhuiaghfgeybbbbbbbal", DisposalTextList = new List<string> { "1.ddddddddaedakfheliufhliahfuliufhfhfhfhfhfhfhfhuiaghfgeybbbbbbbal", "2.ddddddddaedakfheliufhliahfuliufhfhfhfhfhfhfhfhuiaghfgeybbbbbbbal" }, IsShowStatus = false });
            WarningInfoList.Add(new SystemWarningInfo() { ExceptionCode = 999, TitleText = "ddddddddaedakfheliufhl", StatusText = "ddddddddaedakfheliufh", DisposalTextList = new List<string> { "1.ddddddddaedakfheliufhlia", "2.ddddgeybbbbbbbal" }, IsShowDisposal = false });
            WarningInfoList.Add(new SystemWarningInfo() { ExceptionCode = 999, TitleText = "ddddddddaedakfheliufhl", StatusText = "ddddddddaedakfheliufh", DisposalTextList = new List<string> { "1.ddddddddaedakfheliufhlia", "2.ddddgeybbbbbbbal" }, IsShowStatus = false, IsShowDisposal = false });
        }
        #endregion

        #region 命令绑定

        void Confirm()
        {
            // Every listed code is collected, duplicates included, so the three 999 entries send
            // 999 three times; an empty list sends an empty code list.
            List<int> exceptionCode = new List<int>();
            for (int i = 0; i < WarningInfoList.Count; i++)
            {
                exceptionCode.Add(WarningInfoList[i].ExceptionCode);
            }
            //将诊断忽略
            SystemAPI.SetIgnoreDiagnosisCode(exceptionCode);
            // Stops any running countdown and leaves the source cancelled, so the next DelayClose
            // load starts a new one.
            _CancelTokenSource.Cancel();
        }

        void Vent()
        {
            // On false, no codes are ignored and any running countdown keeps going.
            bool isVent = ControllerAPI.SetExhaust();
            if (!isVent)
            {
                LanguageResource languageResource = LanguageHelper.LanguageResource;
                string tip = languageResource["LAN_Tip"];
                string message = CombineMultiLanguage(new List<string> { languageResource["LAN_Setting"], languageResource["LAN_Failed"] });
                // The message combines the LAN_Setting and LAN_Failed resources; ShowDialog blocks
                // until it is closed, and then the method returns without confirming.
                var dialog = new InformationDialog(tip, message, false);
                dialog.ShowDialog();
                return;
            }
            // Only a successful exhaust reaches Confirm.
            Confirm();
        }
        #endregion
    }
}
