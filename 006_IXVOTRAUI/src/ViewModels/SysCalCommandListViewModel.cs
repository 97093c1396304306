/*
 * Backs a window of calibration commands for one module: cancel zero, single-point calibration,
 * multi-point calibration, and restore or clear calibration data. The constructor binds each
 * command to a private handler and stores the module info and role. It derives button visibility
 * and the restore texts from them once, so later changes to SysCalibrationInfo or Role do not
 * refresh those flags or texts. Calibration handlers open modal windows that get the same info and
 * role. Cancel zero and restore ask for confirmation, call ModuleAPI with the module index and
 * report the result in a dialog.
 */
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using Obdalio.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class SysCalCommandListViewModel : WindowViewModelBase
    {
        private SysCalibrationModuleInfo _SysCalibrationInfo;
        private bool _IsCancelZeroShow = false;
        private bool _IsMultiCalShow = true;
        private string _SingleCalRadius = "0";
        private string _RestoreCommandName;
        private string _RestoreCommandConfirm;
        public SysCalibrationModuleInfo SysCalibrationInfo { get => _SysCalibrationInfo; set => SetProperty(ref _SysCalibrationInfo, value); }
        /// <summary>
        /// 取消归零按钮显隐
        /// </summary>
        public bool IsCancelZeroShow { get => _IsCancelZeroShow; set => SetProperty(ref _IsCancelZeroShow, value); }
        /// <summary>
        /// 多点标定按钮显隐
        /// </summary>
        public bool IsMultiCalShow { get => _IsMultiCalShow; set => SetProperty(ref _IsMultiCalShow, value); }
        /// <summary>
        /// 标定按钮点的圆圈大小
        /// </summary>
        public string SingleCalRadius { get => _SingleCalRadius; set => SetProperty(ref _SingleCalRadius, value); }
        /// <summary>
        /// 恢复出厂、清除按钮的名称
        /// </summary>
        public string RestoreCommandName { get => _RestoreCommandName; set => SetProperty(ref _RestoreCommandName, value); }
        /// <summary>
        /// 恢复出厂、清除按钮弹窗的name
        /// </summary>
        public string RestoreCommandConfirm { get => _RestoreCommandConfirm; set => SetProperty(ref _RestoreCommandConfirm, value); }

        #region ICommand
        public ICommand CancelZeroCommand { get; set; }
        public ICommand SinglePointCalCommand { get; set; }
        public ICommand MultiPointCalCommand { get; set; }
        public ICommand RecoverFactoryCommand { get; set; }
        #endregion ICommand

        /// <summary>
        /// This is a public field, not a property, so assigning it raises no change notification.
        /// The constructor replaces the User default with the caller's role, which picks the
        /// restore texts and is passed to ModuleAPI.Restore and to both calibration windows.
        /// </summary>
        public CalibrationRole Role = CalibrationRole.User;

        public SysCalCommandListViewModel(CalibrationRole role, SysCalibrationModuleInfo info)
        {
            CancelZeroCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(CancelZero);
            SinglePointCalCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(SinglePointCal);
            MultiPointCalCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(MultiPointCal);
            RecoverFactoryCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(RecoverFactory);
            SysCalibrationInfo = info;
            Role = role;
            // For example, DOSE_RATE_ALARM hides both cancel zero and multi-point,
            // DOSE_RATE_ALARM_BACKUP hides only cancel zero, and any other type shows both.
            // IsCancelZeroShow also steers RecoverFactory, which clears the zero value itself when
            // this button is hidden.
            IsCancelZeroShow = info.PMType != Common.Enum.BoardPMType.DOSE_RATE_ALARM && info.PMType != Common.Enum.BoardPMType.DOSE_RATE_ALARM_BACKUP;
            IsMultiCalShow = info.PMType != Common.Enum.BoardPMType.DOSE_RATE_ALARM;
            // The single-point radius changes from its "0" default to the four-value string only
            // when the multi-point button is hidden.
            if (IsMultiCalShow == false) SingleCalRadius = "5,5,0,0";
            // The User role gets the restore texts and any other role gets the clear texts.
            // RecoverFactory reuses both strings as dialog titles and message prefixes.
            RestoreCommandName = Role == CalibrationRole.User ? LanguageHelper.LanguageResource["LAN_RestoreCalibrationData"].ToString() : LanguageHelper.LanguageResource["LAN_ClearCalibrationData"].ToString();
            RestoreCommandConfirm = Role == CalibrationRole.User ? LanguageHelper.LanguageResource["LAN_IsRestoreSettings"].ToString() : LanguageHelper.LanguageResource["LAN_IsClearCalibrationData"].ToString();
        }

        /// <summary>
        /// 进入单点标定界面
        /// </summary>
        private void SinglePointCal()
        {
            SysCalPointEditWindow commandPageWindow = new SysCalPointEditWindow(SysCalibrationInfo, Role, true);
            commandPageWindow.ShowDialog();
        }

        /// <summary>
        /// 恢复出厂 or 清除校准信息
        /// 恢复出厂只存在探测器模块
        /// </summary>
        private void RecoverFactory()
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(RestoreCommandName, RestoreCommandConfirm);
            // Nothing runs unless the confirmation dialog returns true; any other result ends the
            // command silently.
            if (questionDialog.ShowDialog() == true)
            {
                // This stays false when no module info is set, so that case falls through to the
                // failure dialog.
                bool iresult = false;
                if (SysCalibrationInfo != null)
                {
                    //清除剂量率报警仪探头归零值
                    if (!IsCancelZeroShow)
                    {
                        // For the types with cancel zero hidden, the zero value is cleared before
                        // the restore. ResetZero's return value is not checked, so only Restore's
                        // result chooses the dialog below.
                        ModuleAPI.ResetZero(SysCalibrationInfo.ModuleIndex);
                    }
                    iresult = ModuleAPI.Restore(SysCalibrationInfo.ModuleIndex, Role);
                }
                // A true result gives an information dialog and anything else gives a warning.
                // Both messages join the command name with a completed or failed text through
                // CombineMultiLanguage.
                if (iresult == true)
                {
                    InformationDialog informationDialog = new InformationDialog(RestoreCommandName, CombineMultiLanguage(new List<string> { RestoreCommandName, language["LAN_Complete"].ToString() }),true);
                    informationDialog.ShowDialog();
                }
                else
                {
                    WarningInfoDialog warningDialog = new WarningInfoDialog(RestoreCommandName, CombineMultiLanguage(new List<string> { RestoreCommandName, language["LAN_Failed"].ToString() }),true);
                    warningDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 进入多点标定界面
        /// </summary>
        private void MultiPointCal()
        {
            // 如果开启自动换挡，需要提示用户
            LanguageResource language = LanguageHelper.LanguageResource;
            // The controller setup is read each time the command runs, and only Auto range
            // selection triggers the extra confirmation.
            NngComm.BusinessModel.Controller.NngControlSetupInfo controlSetup = ControllerAPI.GetControlSetupInfo();
            if (controlSetup.RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto)
            {
                QuestionDialog questionDialog = new QuestionDialog(language["LAN_Tip"], language["LAN_AutoRangeSwitchTip"]);
                // Only a false result stops here; any other result goes on to open the history
                // window.
                if (questionDialog.ShowDialog() == false) return;
            }

            // The isSingleCal flag is left at its default here, while SinglePointCal passes true
            // straight to the edit window.
            SysCalMultipointHistoryWindow commandPageWindow = new SysCalMultipointHistoryWindow(SysCalibrationInfo, Role);
            commandPageWindow.ShowDialog();
        }

        /// <summary>
        /// 取消归零
        /// </summary>
        private void CancelZero()
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(language["LAN_CancelZero"].ToString(), language["LAN_IsCancelZero"].ToString());
            if (questionDialog.ShowDialog() == true)
            {
                if (SysCalibrationInfo != null)
                {
                    // Success shows a done message; when ResetZero returns false, the command ends
                    // without any dialog.
                    if (ModuleAPI.ResetZero(SysCalibrationInfo.ModuleIndex))
                    {
                        InformationDialog informationDialog = new InformationDialog(language["LAN_CancelZero"].ToString(), language["LAN_CancelZeroDone"].ToString(),true);
                        informationDialog.ShowDialog();
                    }
                }
                else
                {
                    // This warning belongs to the null check, so it appears only when no module
                    // info is set, before any ResetZero call.
                    WarningInfoDialog warningDialog = new WarningInfoDialog(language["LAN_Failed"].ToString(), CombineMultiLanguage(new List<string> { language["LAN_ZeroClearing"].ToString(), language["LAN_Failed"].ToString() }),true);
                    warningDialog.ShowDialog();
                }
            }
        }
    }
}
