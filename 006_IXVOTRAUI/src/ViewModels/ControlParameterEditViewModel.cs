/*
 * Backs the control-parameter editing window. It reads the device's user and manufacturer
 * parameter sets into a ControlParameters object that the view binds to. Most commands change one
 * setting by calling SystemAPI or ControllerAPI first, and they update the local copy only when
 * that call reports success; a failure leaves the copy as it was and shows a combined Save/Failed
 * message. Toggle commands send the negation of the local value, so the local copy has to match
 * the device; the constructor's load and the reloads after the logo and warning windows refresh
 * it. The smaller classes hold grouped values and produce localized display text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public partial class ControlParameterEditViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Always set to true by GetControlParameterInfo; only the manufacturer flag depends on the
        /// role.
        /// </summary>
        public bool IsShowUserItem
        {
            get => _IsShowUserItem;
            set => SetProperty(ref _IsShowUserItem, value);
        }
        /// <summary>
        /// True for every role except PasswordRole.User, as computed in GetControlParameterInfo.
        /// </summary>
        public bool IsShowManufactorItem
        {
            get => _IsShowManufactorItem;
            set => SetProperty(ref _IsShowManufactorItem, value);
        }
        /// <summary>
        /// Local mirror of the device parameters. This view model never assigns a new instance; it
        /// reads current values from it to build device calls and changes single members after a
        /// successful call.
        /// </summary>
        public ControlParameters ControlParameters
        {
            get => _ControlParameters;
            set => SetProperty(ref _ControlParameters, value);
        }
        /// <summary>
        /// 压力介质列表
        /// </summary>
        public List<PressureMedium> MediumList
        {
            get => _MediumList;
            set => SetProperty(ref _MediumList, value);
        }
        /// <summary>
        /// 当前压力介质
        /// </summary>
        public PressureMedium CurrentMedium
        {
            get => _CurrentMedium;
            set
            {
                // Expects a non-null medium, since value.Medium is read first. The device is asked
                // before anything changes locally, so a rejected choice leaves the backing field
                // and ControlParameters untouched and raises no change notification.
                if (SystemAPI.SetPressureMedium((int)value.Medium))
                {
                    SetProperty(ref _CurrentMedium, value);
                    // ControlParameters.PressureMedium is a separate object from the MediumList
                    // entries, so only its enum value is copied.
                    ControlParameters.PressureMedium.Medium = _CurrentMedium.Medium;
                }
                else
                {
                    // Failure path: the localized Save and Failed strings are passed to
                    // CombineMultiLanguage and shown in a modal tip. Every command in this file
                    // uses the same pattern.
                    LanguageResource languageResource = LanguageHelper.LanguageResource;
                    InformationDialog dialog = new InformationDialog(languageResource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            languageResource["LAN_Save"],
                            languageResource["LAN_Failed"]
                        }));
                    dialog.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 设置零档限制压力
        /// </summary>
        public IRelayCommand SetZeroReturnerLimitPressureCommand { get; private set; }

        /// <summary>
        /// 编辑检查前门
        /// </summary>
        public IRelayCommand EditCheckFrontDoorCommand { get; private set; }

        /// <summary>
        /// 编辑自适应腔体
        /// </summary>
        public IRelayCommand EditAdaptiveCavityCommand { get; private set; }

        /// <summary>
        /// 编辑腔体容积
        /// </summary>
        public IRelayCommand EditVolumeOfCavityCommand { get; private set; }

        /// <summary>
        /// 编辑控压区间
        /// </summary>
        public IRelayCommand EditControlPressureRangeCommand { get; private set; }

        /// <summary>
        /// 设置启动图标
        /// </summary>
        public IRelayCommand StartingUpLogoCommand { get; private set; }

        /// <summary>
        /// 编辑往复模驱动功率
        /// </summary>
        public IRelayCommand EditReciprocationModeDrvLowPowerCommand { get; private set; }

        /// <summary>
        /// 编辑CPS自检使能状态
        /// </summary>
        public IRelayCommand EditCPSAutoCheckEnableCommand { get; private set; }

        /// <summary>
        /// 编辑死区自适应使能状态
        /// </summary>
        public IRelayCommand EditDeadBandSelfAdaptiveEnableCommand { get; private set; }

        /// <summary>
        /// 编辑板端压力过滤使能
        /// </summary>
        public IRelayCommand EditPMFilterEnableCommand { get; private set; }

        /// <summary>
        /// 编辑板端压力过滤采样时间
        /// </summary>
        public IRelayCommand EditPMFilterSamplingTimeCommand { get; private set; }


        /// <summary>
        /// 设置[电子减压器直通功能]
        /// </summary>
        public IRelayCommand SetElectronicDecompressorShootThroughCommand { get; private set; }

        /// <summary>
        /// 编辑开机警告窗口策略
        /// </summary>
        public IRelayCommand EditWarningSettingsCommand { get; private set; }

        /// <summary>
        /// Role given to the constructor; GetControlParameterInfo compares it with
        /// PasswordRole.User to decide whether the manufacturer items are shown.
        /// </summary>
        public PasswordRole _Role = PasswordRole.None;
        private bool _IsShowUserItem = false;
        private bool _IsShowManufactorItem = false;
        /// <summary>
        /// Starts with the ControlParameters defaults, which stay in place if the device returns no
        /// settings.
        /// </summary>
        private ControlParameters _ControlParameters = new ControlParameters();
        private List<PressureMedium> _MediumList = new List<PressureMedium>();
        /// <summary>
        /// Initial selection, kept when the device reports a medium that is not in MediumList,
        /// because the load falls back to the current value.
        /// </summary>
        private PressureMedium _CurrentMedium = new PressureMedium();
        public ControlParameterEditViewModel(PasswordRole role)
        {
            _Role = role;
            // Each command maps to one private handler below. No CanExecute predicate is given, so
            // handlers such as SetZeroReturnerLimitPressure do their own guarding.
            SetZeroReturnerLimitPressureCommand = new RelayCommand(SetZeroReturnerLimitPressure);
            EditCheckFrontDoorCommand = new RelayCommand(EditCheckFrontDoor);
            EditAdaptiveCavityCommand = new RelayCommand(EditAdaptiveCavity);
            EditVolumeOfCavityCommand = new RelayCommand(EditVolumeOfCavity);
            EditControlPressureRangeCommand = new RelayCommand(EditControlPressureRange);
            StartingUpLogoCommand = new RelayCommand(StartingUpLogo);
            EditReciprocationModeDrvLowPowerCommand = new RelayCommand(EditReciprocationModeDrvLowPower);
            EditCPSAutoCheckEnableCommand = new RelayCommand(EditCPSAutoCheckEnable);
            EditDeadBandSelfAdaptiveEnableCommand = new RelayCommand(EditDeadBandSelfAdaptiveEnable);
            EditPMFilterEnableCommand = new RelayCommand(EditPMFilterEnable);
            EditPMFilterSamplingTimeCommand = new RelayCommand(EditPMFilterSamplingTime);
            SetElectronicDecompressorShootThroughCommand = new RelayCommand(SetElectronicDecompressorShootThrough);
            EditWarningSettingsCommand = new RelayCommand(EditWarningSettings);
            // The three media must be in the list before GetControlParameterInfo runs, because the
            // load looks up the device's medium here by enum value.
            MediumList.Add(new PressureMedium() { Medium = IXVOTRA.Common.Enum.PressureMedium.Water });
            MediumList.Add(new PressureMedium() { Medium = IXVOTRA.Common.Enum.PressureMedium.Gas });
            MediumList.Add(new PressureMedium() { Medium = IXVOTRA.Common.Enum.PressureMedium.Oil });
            // Loads device values once at construction; if the fetch returns null, the defaults
            // remain.
            GetControlParameterInfo();
        }
        /// <summary>
        /// 设置零档限制压力
        /// </summary>
        private void SetZeroReturnerLimitPressure()
        {
            // Editable only when the load found the edit flag set and a limit value present;
            // otherwise the command does nothing.
            if (!ControlParameters.IsShowZeroReturnerLimit)
                return;
            LanguageResource resource = LanguageHelper.LanguageResource;
            // The keypad is bounded to 5–500 kPa and seeded with the current limit.
            DigitalKeyboard dialog = new DigitalKeyboard(resource["LAN_ZeroValvePressureLimit"], new ValueRangeType(5, 500, " kPa", true, true), ControlParameters.ZeroReturnerLimitPressurekPa.ToString());
            bool? res = dialog.ShowDialog();
            // Continues only when the keypad returns true. The text is then parsed as a double and
            // sent to the device before it is stored.
            if (res.Value)
            {
                double p = double.Parse(dialog.ReturnValue);
                // For example, confirming 120 sends 120 kPa and, on success,
                // ZeroReturnerLimitPressurekPa becomes 120; on failure the old value stays.
                if (NngClient.API.ControllerAPI.SetZeroReturnerLimitPressurekPa(p))
                {
                    ControlParameters.ZeroReturnerLimitPressurekPa = p;
                }
                else
                {
                    InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                    dialog1.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 编辑检查前门
        /// </summary>
        private void EditCheckFrontDoor()
        {
            // Sends the negated flag and flips the local flag only after the device accepts it, so
            // a local true becomes false only on success.
            if (SystemAPI.SetIsCheckFrontDoor(!ControlParameters.CheckFrontDoor))
            {
                ControlParameters.CheckFrontDoor = !ControlParameters.CheckFrontDoor;
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                    {
                        resource["LAN_Save"],
                        resource["LAN_Failed"]
                    }));
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 编辑自适应腔体
        /// </summary>
        private void EditAdaptiveCavity()
        {
            // SetVolumeOption takes the adaptive flag and the volume together, so the current
            // VolumeML is resent unchanged alongside the flipped flag.
            if (NngClient.API.ControllerAPI.SetVolumeOption(!ControlParameters.VolumeTypeIsAdaption, ControlParameters.VolumeML))
            {
                ControlParameters.VolumeTypeIsAdaption = !ControlParameters.VolumeTypeIsAdaption;
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                    {
                        resource["LAN_Save"],
                        resource["LAN_Failed"]
                    }));
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 编辑腔体容积
        /// </summary>
        private void EditVolumeOfCavity()
        {
            LanguageResource resource = LanguageHelper.LanguageResource;
            // The keypad is bounded to 0–2000 mL and seeded with the current volume; the confirmed
            // text is parsed as an int.
            DigitalKeyboard dialog = new DigitalKeyboard(resource["LAN_VolumeOfCavity"], new ValueRangeType(0, 2000, " mL", true, true), ControlParameters.VolumeML.ToString(), 0);
            bool? res = dialog.ShowDialog();
            if (res.Value)
            {
                int vi = int.Parse(dialog.ReturnValue);
                // Resends the current adaptive flag with the new volume, mirroring
                // EditAdaptiveCavity; for example, entering 500 while adaptive is true sends
                // (true, 500) and stores 500 on success.
                if (NngClient.API.ControllerAPI.SetVolumeOption(ControlParameters.VolumeTypeIsAdaption, vi))
                {
                    ControlParameters.VolumeML = vi;
                }
                else
                {
                    InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                    dialog1.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 编辑控压区间
        /// </summary>
        private void EditControlPressureRange()
        {
            // Skipped unless the manufacturer settings loaded from the device enabled range
            // editing.
            if (!ControlParameters.EditControlPressureRangeEnable)
                return;
            LanguageResource resource = LanguageHelper.LanguageResource;
            // The range keyboard is seeded with the current bounds, unit id, unit symbol and
            // PressureType. It hands the edits back through RangeUnitKeyBoardReturnValue, UnitId,
            // UnitText and PType.
            IXVOTRA.UI.Views.RangeUnitKeyboard dialog = new IXVOTRA.UI.Views.RangeUnitKeyboard(resource["LAN_ProductInfo_PressureRange"], ControlParameters.ControlPressureRange, ControlParameters.ControlPressureUnitId, ControlParameters.ControlPressureRange.Symbol, true, -1, ControlParameters.ControlPressurePType);
            dialog.MaxLength = 8;
            bool? res = dialog.ShowDialog();
            if (res.Value)
            {
                // Lower bound, upper bound, unit id and PressureType go to the device in one call,
                // so a rejection changes none of them locally.
                if (NngClient.API.ControllerAPI.SetSystemControlPressureRange(dialog.RangeUnitKeyBoardReturnValue.Lower,
                    dialog.RangeUnitKeyBoardReturnValue.Upper, dialog.UnitId, dialog.PType)) 
                {
                    ControlParameters.ControlPressureRange.Lower = dialog.RangeUnitKeyBoardReturnValue.Lower;
                    ControlParameters.ControlPressureRange.Upper = dialog.RangeUnitKeyBoardReturnValue.Upper;
                    ControlParameters.ControlPressureUnitId = dialog.UnitId;
                    ControlParameters.ControlPressureRange.Symbol = dialog.UnitText;
                    // RefreshDesc runs only after both bounds and the symbol are set, the same
                    // order the load path uses, so it sees the new values.
                    ControlParameters.ControlPressureRange.RefreshDesc();
                    ControlParameters.ControlPressurePType = dialog.PType;
                }
                else
                {
                    InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                    dialog1.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 设置启动图标
        /// </summary>
        private void StartingUpLogo()
        {
            // Opens the logo window modally. Once it closes, the whole parameter set is reloaded
            // from the device so CurrentLogoName and the other values follow what the device now
            // reports.
            StartingUpLogoEditWindow dialog = new StartingUpLogoEditWindow();
            dialog.ShowDialog();
            GetControlParameterInfo();
        }

        /// <summary>
        /// 编辑往复模驱动功率
        /// </summary>
        private void EditReciprocationModeDrvLowPower()
        {
            LanguageResource resource = LanguageHelper.LanguageResource;
            // The keypad is bounded to 0–1 with no unit and seeded with the current value; the
            // result is parsed as a float, so 0.35 is sent as 0.35f.
            DigitalKeyboard dialog = new DigitalKeyboard(resource["LAN_ReciprocationModeDrvLowPower"], new ValueRangeType(0, 1, "", true, true), ControlParameters.ReciprocationModeDrvLowPower.ToString(), -1);
            bool? res = dialog.ShowDialog();
            if (res.Value)
            {
                float p = float.Parse(dialog.ReturnValue);
                // ReciprocationModeDrvLowPower changes only when this PWM write succeeds.
                if (NngClient.API.SystemAPI.SetReciprocationDrvLowPowerPWM(p))
                {
                    ControlParameters.ReciprocationModeDrvLowPower = p;
                }
                else
                {
                    InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                    dialog1.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 编辑CPS自检使能状态
        /// </summary>
        private void EditCPSAutoCheckEnable()
        {
            // Same toggle pattern as the front-door flag: the negated value is sent, and the local
            // flag flips only on success.
            if (NngClient.API.SystemAPI.SetCPSAuteCheckEnable(!ControlParameters.CPSAutoCheckEnable))
            {
                ControlParameters.CPSAutoCheckEnable = !ControlParameters.CPSAutoCheckEnable;
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                dialog1.ShowDialog();
            }
        }

        /// <summary>
        /// 编辑死区自适应使能状态
        /// </summary>
        private void EditDeadBandSelfAdaptiveEnable()
        {
            // A failed call leaves DeadBandSelfAdaptiveEnable as it was, so the next press sends
            // the same change again.
            if (NngClient.API.SystemAPI.SetDeadBandSelfAdaptiveEnable(!ControlParameters.DeadBandSelfAdaptiveEnable))
            {
                ControlParameters.DeadBandSelfAdaptiveEnable = !ControlParameters.DeadBandSelfAdaptiveEnable;
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                dialog1.ShowDialog();
            }
        }
        /// <summary>
        /// 编辑板端压力过滤使能
        /// </summary>
        private void EditPMFilterEnable()
        {
            // SetBoardPMFilter takes enable and seconds together, so the current Seconds is resent
            // with the flipped Enable.
            if (NngClient.API.ControllerAPI.SetBoardPMFilter(!ControlParameters.BoardPMFilter.Enable, ControlParameters.BoardPMFilter.Seconds))
            {
                ControlParameters.BoardPMFilter.Enable = !ControlParameters.BoardPMFilter.Enable;
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                    {
                        resource["LAN_Save"],
                        resource["LAN_Failed"]
                    }));
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 编辑板端压力过滤采样时间
        /// </summary>
        private void EditPMFilterSamplingTime()
        {
            LanguageResource resource = LanguageHelper.LanguageResource;
            // The keypad bounds come from BoardPMFilter.SecondsLower and SecondsUpper. These start
            // at 1 and 20 and are replaced by the device's values on load, so with the defaults an
            // entry of 25 falls outside the range.
            DigitalKeyboard dialog = new DigitalKeyboard(resource["LAN_ModuleFilteringSamplingTime"], new ValueRangeType(ControlParameters.BoardPMFilter.SecondsLower, ControlParameters.BoardPMFilter.SecondsUpper, " s", true, true), ControlParameters.BoardPMFilter.Seconds.ToString(), 0);
            bool? res = dialog.ShowDialog();
            if (res.Value)
            {
                int v = int.Parse(dialog.ReturnValue);
                // Resends the current Enable with the new seconds; for example, entering 5 while
                // the filter is enabled sends (true, 5) and stores 5 on success.
                if (NngClient.API.ControllerAPI.SetBoardPMFilter(ControlParameters.BoardPMFilter.Enable, v))
                {
                    ControlParameters.BoardPMFilter.Seconds = v;
                }
                else
                {
                    InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                    dialog1.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 设置[电子减压器直通功能]
        /// </summary>
        private void SetElectronicDecompressorShootThrough()
        {
            // Toggle pattern again; this handler does not check
            // IsSupportElectronicDecompressorShootThrough before sending.
            if (NngClient.API.ControllerAPI.SetElectronicDecompressorShootThrough(!ControlParameters.ElectronicDecompressorShootThrough))
            {
                ControlParameters.ElectronicDecompressorShootThrough = !ControlParameters.ElectronicDecompressorShootThrough;
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;
                InformationDialog dialog1 = new InformationDialog(resource["LAN_Tip"], CombineMultiLanguage(new List<string>()
                        {
                            resource["LAN_Save"],
                            resource["LAN_Failed"]
                        }));
                dialog1.ShowDialog();
            }
        }

        /// <summary>
        /// 编辑开机警告窗口策略
        /// </summary>
        private void EditWarningSettings()
        {
            // Same flow as the logo window. The reload afterwards also rebuilds WarningSettingText
            // when the device returns user settings.
            WarningWindowStrategySettingWindow dialog = new WarningWindowStrategySettingWindow();
            dialog.ShowDialog();
            GetControlParameterInfo();
        }

        /// <summary>
        /// Loads the user and manufacturer parameters from the device. The terminal role sees the
        /// user items only.
        /// </summary>
        private void GetControlParameterInfo()
        {
            // Visibility is set before the fetch, so it is correct even when the fetch returns
            // null and the method leaves early.
            IsShowUserItem = true;
            IsShowManufactorItem = _Role != PasswordRole.User;

            // A null result leaves every local value as it was: either the defaults or the last
            // successful load.
            var setting = ControllerAPI.GetParameterSetting();
            if (setting == null)
                return;

            var user = setting.UserParameterSetting;
            if (user != null)
            {
                // The zero limit is editable only when the device allows editing and reports a
                // value, and a missing value is stored as 0. For example, an edit flag of true
                // with no value gives IsShowZeroReturnerLimit false and 0 kPa.
                ControlParameters.IsShowZeroReturnerLimit = user.EditZeroReturnerLimitEnable && user.ZeroReturnerLimitPressurekPa.HasValue;
                ControlParameters.ZeroReturnerLimitPressurekPa = user.ZeroReturnerLimitPressurekPa ?? 0;
                // user.WarningWindowSetting is read without a null check, so it has to be present
                // whenever user settings are.
                ControlParameters.WarningWindowSetting.WarningWindowStrategy = user.WarningWindowSetting.WarningWindowStrategy;
                ControlParameters.WarningWindowSetting.DelayCloseWarningSecond = user.WarningWindowSetting.DelayCloseWarningSecond;
                // The text is rebuilt after both the strategy and the delay are set, because
                // neither setter refreshes it.
                ControlParameters.WarningWindowSetting.GetWarningSettingText();
            }

            var mft = setting.MftParameterSetting;
            if (mft != null)
            {
                ControlParameters.PressureMedium.Medium = mft.Medium;
                // The backing field is set directly so the CurrentMedium setter does not write the
                // same medium back to the device. A medium missing from MediumList keeps the
                // previous selection, and the change notification is raised by hand.
                _CurrentMedium = MediumList.Find(m => m.Medium == mft.Medium) ?? _CurrentMedium;
                OnPropertyChanged(nameof(CurrentMedium));
                ControlParameters.CheckFrontDoor = mft.CheckFrontDoor;
                // The adaptive flag travels in VolumeTypeIsFixed, as EditAdaptiveCavity writes it.
                ControlParameters.VolumeTypeIsAdaption = mft.VolumeTypeIsFixed;
                ControlParameters.VolumeML = mft.VolumeML;
                // Bounds and symbol are copied before RefreshDesc, in the same order
                // EditControlPressureRange uses.
                var range = mft.SystemControlPressureRange;
                ControlParameters.ControlPressureRange.Lower = range.ControlPressureLower;
                ControlParameters.ControlPressureRange.Upper = range.ControlPressureUpper;
                ControlParameters.ControlPressureRange.Symbol = range.ControlPressureUnitText;
                ControlParameters.ControlPressureRange.RefreshDesc();
                ControlParameters.ControlPressureUnitId = range.ControlPressureUnitId;
                ControlParameters.ControlPressurePType = range.ControlPressurePType;
                ControlParameters.EditControlPressureRangeEnable = mft.EditControlPressureRangeEnable;
                ControlParameters.CurrentLogoName = mft.CurrentLogoName;
                ControlParameters.ReciprocationModeDrvLowPower = mft.DrvLowPower;
                ControlParameters.CPSAutoCheckEnable = mft.CPSAutoCheckEnable;
                ControlParameters.DeadBandSelfAdaptiveEnable = mft.DeadBandSelfAdaptiveEnable;
                ControlParameters.BoardPMFilter.Enable = mft.BoarPMFilter.Enable;
                ControlParameters.BoardPMFilter.Seconds = mft.BoarPMFilter.Seconds;
                // The device also supplies the sampling-time limits used by the keypad in
                // EditPMFilterSamplingTime.
                ControlParameters.BoardPMFilter.SecondsLower = mft.BoarPMFilter.SecondsLower;
                ControlParameters.BoardPMFilter.SecondsUpper = mft.BoarPMFilter.SecondsUpper;
                ControlParameters.IsSupportElectronicDecompressorShootThrough = mft.IsSupportElectronicDecompressorShootThrough;
                ControlParameters.ElectronicDecompressorShootThrough = mft.ElectronicDecompressorShootThrough;
            }
        }
    }
    /// <summary>
    /// Wraps the medium enum so the view can show a localized name. The class shares the enum's
    /// name, so the enum is always written with its full namespace.
    /// </summary>
    public class PressureMedium : ObservableObject
    {
        private IXVOTRA.Common.Enum.PressureMedium _Medium;
        public IXVOTRA.Common.Enum.PressureMedium Medium { get => _Medium; set => SetProperty(ref _Medium, value); }

        /// <summary>
        /// 压力介质名称
        /// </summary>	
        /// <returns></returns>
        public override string ToString()
        {
            string medium = string.Empty;
            LanguageResource resource2 = LanguageHelper.LanguageResource;
            // Water, Gas and Oil map to their language keys; any other value returns the empty
            // string.
            switch (Medium)
            {
                case IXVOTRA.Common.Enum.PressureMedium.Gas:
                    medium = resource2["LAN_Gas"];
                    break;
                case IXVOTRA.Common.Enum.PressureMedium.Water:
                    medium = resource2["LAN_Water"];
                    break;
                case IXVOTRA.Common.Enum.PressureMedium.Oil:
                    medium = resource2["LAN_Oil"];
                    break;
            }
            return medium;
        }
    }
    /// <summary>
    /// Observable holder for one copy of the device parameters. Nested objects such as the range,
    /// the filter and the warning setting are changed in place by the view models in this document
    /// rather than replaced.
    /// </summary>
    public class ControlParameters : ObservableObject
    {
        /// <summary>
        /// True until the first load, which turns it off unless editing is allowed and a value is
        /// present.
        /// </summary>
        private bool _IsShowZeroReturnerLimit = true;
        /// <summary>
        /// 零档限制压力
        /// </summary>
        private double _ZeroReturnerLimitPressurekPa;
        /// <summary>
        /// 零档限制压力
        /// </summary>
        public double ZeroReturnerLimitPressurekPa
        {
            get => _ZeroReturnerLimitPressurekPa;
            set => SetProperty(ref _ZeroReturnerLimitPressurekPa, value);
        }
        /// <summary>
        /// 是否显示零档限制压力
        /// </summary>
        public bool IsShowZeroReturnerLimit
        {
            get => _IsShowZeroReturnerLimit;
            set => SetProperty(ref _IsShowZeroReturnerLimit, value);
        }
        /// <summary>
        /// 压力介质
        /// </summary>
        private PressureMedium _PressureMedium = new PressureMedium();
        /// <summary>
        /// 检查前门
        /// </summary>
        private bool _CheckFrontDoor;
        /// <summary>
        /// 自适应气室
        /// </summary>
        private bool _VolumeTypeIsAdaption;
        /// <summary>
        /// 腔体容积
        /// </summary>
        private int _VolumeML;
        public PressureMedium PressureMedium { get => _PressureMedium; set => SetProperty(ref _PressureMedium, value); }

        public bool CheckFrontDoor { get => _CheckFrontDoor; set => SetProperty(ref _CheckFrontDoor, value); }
        public bool VolumeTypeIsAdaption { get => _VolumeTypeIsAdaption; set => SetProperty(ref _VolumeTypeIsAdaption, value); }
        public int VolumeML { get => _VolumeML; set => SetProperty(ref _VolumeML, value); }
        /// <summary>
        /// 控压区间
        /// </summary>
        private KeyboardUnitRange _ControlPressureRange = new KeyboardUnitRange();
        /// <summary>
        /// 控压区间PressureType
        /// </summary>
        private PressureType _ControlPressurePType = (PressureType)(-1);
        /// <summary>
        /// 控压区间单位ID
        /// </summary>
        private int _ControlPressureUnitId;
        /// <summary>
        /// 当前启动图标名称
        /// </summary>
        private string _CurrentLogoName = string.Empty;
        /// <summary>
        /// Logo参数项列表
        /// </summary>
        private List<LogoParamInfo> _LogoInfoList = new List<LogoParamInfo>();
        public KeyboardUnitRange ControlPressureRange { get => _ControlPressureRange; set => SetProperty(ref _ControlPressureRange, value); }
        public PressureType ControlPressurePType { get => _ControlPressurePType; set => SetProperty(ref _ControlPressurePType, value); }
        public int ControlPressureUnitId { get => _ControlPressureUnitId; set => SetProperty(ref _ControlPressureUnitId, value); }
        public string CurrentLogoName { get => _CurrentLogoName; set => SetProperty(ref _CurrentLogoName, value); }
        /// <summary>
        /// Filled by StartingUpLogoEditViewModel from the device's logo names;
        /// ControlParameterEditViewModel does not touch it.
        /// </summary>
        public List<LogoParamInfo> LogoInfoList { get => _LogoInfoList; set => SetProperty(ref _LogoInfoList, value); }
        /// <summary>
        /// 往复模驱动功率
        /// </summary>
        private float _ReciprocationModeDrvLowPower;
        public float ReciprocationModeDrvLowPower { get => _ReciprocationModeDrvLowPower; set => SetProperty(ref _ReciprocationModeDrvLowPower, value); }

        /// <summary>
        /// CPS自检使能状态
        /// </summary>
        private bool _CPSAutoCheckEnable;
        /// <summary>
        /// 死区自适应使能状态
        /// </summary>
        private bool _DeadBandSelfAdaptiveEnable;
        public bool CPSAutoCheckEnable
        {
            get => _CPSAutoCheckEnable;
            set => SetProperty(ref _CPSAutoCheckEnable, value);
        }
        public bool DeadBandSelfAdaptiveEnable
        {
            get => _DeadBandSelfAdaptiveEnable;
            set => SetProperty(ref _DeadBandSelfAdaptiveEnable, value);
        }

        /// <summary>
        /// 板端压力过滤
        /// </summary>
        private BoardPMFilter _BoardPMFilter = new BoardPMFilter();
        /// <summary>
        /// 板端压力过滤
        /// </summary>
        public BoardPMFilter BoardPMFilter { get => _BoardPMFilter; set => SetProperty(ref _BoardPMFilter, value); }

        /// <summary>
        /// 是否支持[电子减压器直通功能]设置项
        /// </summary>
        private bool _IsSupportElectronicDecompressorShootThrough;
        /// <summary>
        /// 是否支持[电子减压器直通功能]设置项
        /// </summary>
        public bool IsSupportElectronicDecompressorShootThrough
        {
            get => _IsSupportElectronicDecompressorShootThrough;
            set => SetProperty(ref _IsSupportElectronicDecompressorShootThrough, value);
        }
        /// <summary>
        /// [电子减压器直通功能]
        /// </summary>
        private bool _ElectronicDecompressorShootThrough;
        /// <summary>
        /// [电子减压器直通功能]
        /// </summary>
        public bool ElectronicDecompressorShootThrough
        {
            get => _ElectronicDecompressorShootThrough;
            set => SetProperty(ref _ElectronicDecompressorShootThrough, value);
        }
        
        /// <summary>
        /// 开机警告窗口策略
        /// </summary>
        private WarningWindowSetting _WarningWindowSetting = new WarningWindowSetting();
        /// <summary>
        /// 开机警告窗口策略
        /// </summary>
        public WarningWindowSetting WarningWindowSetting
        {
            get => _WarningWindowSetting;
            set => SetProperty(ref _WarningWindowSetting, value);
        }

        /// <summary>
        /// 编辑控压区间功能是否可用
        /// </summary>
        private bool _EditControlPressureRangeEnable;
        /// <summary>
        /// 编辑控压区间功能是否可用
        /// </summary>
        public bool EditControlPressureRangeEnable
        {
            get => _EditControlPressureRangeEnable;
            set => SetProperty(ref _EditControlPressureRangeEnable, value);
        }

    }

    /// <summary>
    /// Logo参数项
    /// </summary>
    public class LogoParamInfo : ObservableObject
    {
        /// <summary>
        /// One selectable logo: the name reported by the device, the image loaded from the logo
        /// folder, and whether it is the current logo.
        /// </summary>
        private string _Name = string.Empty;
        private BitmapImage _Image = new BitmapImage();
        private bool _IsChecked;
        public string Name { get => _Name; set => SetProperty(ref _Name, value); }
        public BitmapImage Image { get => _Image; set => SetProperty(ref _Image, value); }
        public bool IsChecked { get => _IsChecked; set => SetProperty(ref _IsChecked, value); }
    }

    /// <summary>
    /// 板端压力过滤
    /// </summary>
    public class BoardPMFilter : ObservableObject
    {
        /// <summary>
        /// 板端压力过滤使能
        /// </summary>
        private bool _Enable = true;
        /// <summary>
        /// 板端压力过滤使能
        /// </summary>
        public bool Enable { get => _Enable; set => SetProperty(ref _Enable, value); }
        /// <summary>
        /// 板端压力过滤采样时间
        /// </summary>
        private int _Seconds = 2;
        /// <summary>
        /// 板端压力过滤采样时间
        /// </summary>
        public int Seconds { get => _Seconds; set => SetProperty(ref _Seconds, value); }
        /// <summary>
        /// 采样时间下界(s)
        /// </summary>
        public int SecondsLower { get; set; } = 1;
        /// <summary>
        /// 采样时间上界(s)
        /// </summary>
        public int SecondsUpper { get; set; } = 20;
    }

    /// <summary>
    /// 开机告警窗口设置
    /// </summary>
    public class WarningWindowSetting : ObservableObject
    {

        /// <summary>
        /// 开机告警窗口策略
        /// </summary>
        public WarningWindowStrategy WarningWindowStrategy
        {
            get => _WarningWindowStrategy;
            set => SetProperty(ref _WarningWindowStrategy, value);
        }
        /// <summary>
        /// Defaults to manual close with a 0 s delay until device settings are loaded.
        /// </summary>
        private WarningWindowStrategy _WarningWindowStrategy = WarningWindowStrategy.ManualClose;

        /// <summary>
        /// 自动关闭告警窗口延时
        /// </summary>
        public int DelayCloseWarningSecond
        {
            get => _DelayCloseWarningSecond;
            set => SetProperty(ref _DelayCloseWarningSecond, value);
        }
        private int _DelayCloseWarningSecond = 0;

        /// <summary>
        /// 更新告警窗口设置文本
        /// </summary>
        public void GetWarningSettingText()
        {
            // Manual close and no pop-ups use language keys, while delayed close shows the
            // seconds, so 15 gives 15 s. A strategy not listed yields an empty string.
            LanguageResource resource = LanguageHelper.LanguageResource;
            string text = string.Empty;
            switch (this.WarningWindowStrategy)
            {
                case WarningWindowStrategy.ManualClose:
                    text = resource["LAN_ManualShutdown"];
                    break;
                case WarningWindowStrategy.DelayClose:
                    text = DelayCloseWarningSecond.ToString() + " s";
                    break;
                case WarningWindowStrategy.NotPrompt:
                    text = resource["LAN_NoPopUps"];
                    break;
            }
             // Assigned through the property so bound text receives a change notification.
             WarningSettingText = text;
        }

        /// <summary>
        /// 告警窗口设置文本
        /// </summary>
        public string WarningSettingText
        {
            get => _WarningSettingText;
            set => SetProperty(ref _WarningSettingText, value);
        }
        private string _WarningSettingText = string.Empty;
    }
}
