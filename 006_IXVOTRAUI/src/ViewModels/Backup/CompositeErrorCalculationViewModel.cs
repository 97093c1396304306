/*
 * Computes a composite pressure error as the square root of the sum of squared error components,
 * each converted to one shared display unit. Components come either from the system's module
 * ranges, fetched over APPAPI and split into non-ATM and ATM items, or from four custom items
 * whose values the user enters through keypad dialogs. Each ErrorItem calls back into
 * CalculateError through CalculateErrorAction after a selection is handled, and switching
 * IsCustomErrorCalculate also recomputes. The display unit is taken once from the first item's
 * selected range and then kept, and SelectUnit converts the stored unrounded result to a new unit.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Util;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Path = System.IO.Path;
using Obdalio.Core;
using IXVOTRA.UI.Views.Backup;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.APP;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class CompositeErrorCalculationViewModel : MasterStyle.WindowViewModelBase
    {

        #region 复合误差
        /// <summary>
        /// int.MinValue means no display unit has been chosen yet; CalculateError then adopts the
        /// unit of the first item's selected range, and the id stays fixed across later passes and
        /// mode switches until SelectUnit changes it.
        /// </summary>
        private int _CompositeErrorUnitId = int.MinValue;
        /// <summary>
        /// Unrounded root-sum-square result, kept so that SelectUnit converts full precision rather
        /// than the 5-decimal value shown in CompositeErrorValue.
        /// </summary>
        private double _RealCompositeErrorValue = 0;
        private double _CompositeErrorValue = 0;
        public double CompositeErrorValue
        {
            get { return _CompositeErrorValue; }
            set { SetProperty(ref _CompositeErrorValue, value); }
        }
        private string _CompositeErrorUnit = string.Empty;
        public string CompositeErrorUnit
        {
            get { return _CompositeErrorUnit; }
            set { SetProperty(ref _CompositeErrorUnit, value); }
        }
        #endregion

        #region 系统默认误差
        /// <summary>
        /// One error component. For system errors RangeErrorList holds the module's ranges to
        /// choose from; for custom errors it holds a "Delete" entry (relative error, Index 0) and
        /// an "Edit" entry (absolute error, Index 1). IsAddStatus true marks an item with no
        /// entered value yet, and CalculateError counts such a selected entry as zero.
        /// </summary>
        public class ErrorItem : ObservableObject
        {
            /// <summary>
            /// Assigned by the outer constructor, and invoked with the clicked entry's Index at the
            /// end of SelectErrorChanged, except when a deletion is cancelled.
            /// </summary>
            public Action<int> CalculateErrorAction;
            public IRelayCommand<RangeError> SelectErrorChangedCommand { get; private set;}
            private bool _IsAddStatus = false;
            public bool IsAddStatus
            {
                get { return _IsAddStatus; }
                set 
                {
                    SetProperty(ref _IsAddStatus, value);
                }
            }

            private string _ErrorName = string.Empty;
            public string ErrorName
            {
                get { return _ErrorName; }
                set { SetProperty(ref _ErrorName, value); }
            }

            private ObservableCollection<RangeError> _RangeErrorList = new ObservableCollection<RangeError>();
            public ObservableCollection<RangeError> RangeErrorList
            {
                get { return _RangeErrorList; }
                set { SetProperty(ref _RangeErrorList, value); }
            }

            private RangeError _SelectRangeError;
            public RangeError SelectRangeError
            {
                get 
                {
                    return _SelectRangeError;
                }
                set
                {
                    SetProperty(ref _SelectRangeError, value);
                }
            }

            /// <summary>
            /// Position of the last chosen entry, used to index RangeErrorList, so every
            /// RangeError.Index must equal its position in that list.
            /// </summary>
            public int _SelectErrorIndex = 0;

            public ErrorItem()
            {
                SelectErrorChangedCommand = new RelayCommand<RangeError>(SelectErrorChanged);
            }

            /// <summary>
            /// Copies the item's IsAddStatus onto every entry, so the currently selected entry,
            /// which CalculateError checks, carries the same add state as the item.
            /// </summary>
            private void RefreshRangeErrorList()
            {
                foreach (var rangeError in RangeErrorList)
                {
                    rangeError.IsAddStatus = IsAddStatus;
                }
            }
            /// <summary>
            /// Custom "Delete": in add status it selects the entry and opens the keypad; otherwise
            /// it asks for confirmation and, on yes, puts the item back into add status so its
            /// value drops out of the sum. Custom "Edit": in add status it selects and adds;
            /// otherwise it reopens the current selection prefilled. Plain range entries are only
            /// selected.
            /// </summary>
            private void SelectErrorChanged(RangeError rangeError)
            {
                if (rangeError.IsCustomError)
                {
                    if (string.Equals(rangeError.ContentKey, "Delete"))
                    {
                        if (IsAddStatus)
                        {
                            _SelectErrorIndex = rangeError.Index;
                            // Indexing by the entry's own Index makes SelectRangeError the clicked
                            // entry, which AddRangeError then fills in.
                            SelectRangeError = RangeErrorList[_SelectErrorIndex];
                            AddRangeError(rangeError);
                        }
                        else
                        {
                            LanguageResource languageResource = LanguageHelper.LanguageResource;
                            string content = string.Format(languageResource["LAN_ConfirmDeletionTip"], ErrorName);
                            QuestionDialog questionDialog = new QuestionDialog(languageResource["LAN_Tip"], content, "", "");
                            if (questionDialog.ShowDialog().Value)
                            {
                                IsAddStatus = true;
                                rangeError.IsAddStatus = true;
                            }
                            else
                            {
                                // Cancelling the deletion returns before the entries are refreshed
                                // and before the composite error is recalculated, so nothing
                                // changes.
                                return;
                            }
                        }
                    }
                    else if(string.Equals(rangeError.ContentKey,"Edit"))
                    {
                        if (IsAddStatus)
                        {
                            _SelectErrorIndex = rangeError.Index;
                            SelectRangeError = RangeErrorList[_SelectErrorIndex];
                            AddRangeError(rangeError);
                        }
                        else
                        {
                            // SelectRangeError is not reassigned here, so this edits whichever
                            // entry was filled by the earlier add, which can be the "Delete" entry
                            // rather than the one just clicked.
                            UpdateRangeError();
                        }
                    }
                    // Runs after the dialogs so that the add state set by AddRangeError or by the
                    // confirmed deletion reaches every entry, including the selected one.
                    RefreshRangeErrorList();
                }
                else
                {
                    _SelectErrorIndex = rangeError.Index;
                    SelectRangeError = RangeErrorList[_SelectErrorIndex];
                }
                if (CalculateErrorAction != null)
                {
                    CalculateErrorAction(rangeError.Index);
                }
            }
            /// <summary>
            /// Opens the range keypad with a blank 0–100 kPa range and zero error; the prompt and
            /// the error kind follow the entry's IsAbsError. On confirm, the range, unit and error
            /// value are written into SelectRangeError, which the caller has just set to this
            /// entry, and the add state is cleared. On cancel the item stays in add status.
            /// </summary>
            private void AddRangeError(RangeError rangeError)
            {
                LanguageResource languageResource = LanguageHelper.LanguageResource;
                KeyboardUnitRange keyboardUnitRange = new KeyboardUnitRange();
                keyboardUnitRange.Lower = 0d;
                keyboardUnitRange.Upper = 100d;
                int unitId = Obdalio.Core.PressureUnit.kPa.Id;
                string unitAbbrev = Obdalio.Core.PressureUnit.kPa.Name;

                string tip = rangeError.IsAbsError ? LanguageHelper.CombineMultiLanguage(new List<string>() { languageResource["LAN_AbsoluteError"], languageResource["LAN_Colon"], languageResource["LAN_InstrumentRange"] }) : LanguageHelper.CombineMultiLanguage(new List<string>() { languageResource["LAN_RelativeError"], languageResource["LAN_Colon"], languageResource["LAN_InstrumentRange"] });
                ErrorRangeKeyboard keyBoard = new ErrorRangeKeyboard(tip, keyboardUnitRange, unitId, unitAbbrev, true, -1, rangeError.IsAbsError, 0d);
                if (keyBoard.ShowDialog().Value)
                {
                    rangeError.IsAddStatus = false;
                    IsAddStatus = false;
                    SelectRangeError.RangeLowLimit = keyBoard.RangeUnitKeyBoardReturnValue.Lower;
                    SelectRangeError.RangeUpperLimit = keyBoard.RangeUnitKeyBoardReturnValue.Upper;
                    SelectRangeError.UnitId = keyBoard.UnitId;
                    SelectRangeError.UnitName = keyBoard.UnitText;
                    SelectRangeError.ErrorValue = keyBoard.ErrorValue;
                    SelectRangeError.RefreshRangeError();
                }
            }
            /// <summary>
            /// Same keypad as AddRangeError, but prefilled with the selected entry's current range,
            /// unit and error value, keeping its IsAbsError. Confirming overwrites those fields;
            /// cancelling leaves them unchanged.
            /// </summary>
            private void UpdateRangeError()
            {
                LanguageResource languageResource = LanguageHelper.LanguageResource;
                KeyboardUnitRange keyboardUnitRange = new KeyboardUnitRange();
                keyboardUnitRange.Lower = SelectRangeError.RangeLowLimit;
                keyboardUnitRange.Upper = SelectRangeError.RangeUpperLimit;
                int unitId = SelectRangeError.UnitId;
                string unitAbbrev = SelectRangeError.UnitName;
                double errorValue = SelectRangeError.ErrorValue;

                string tip = SelectRangeError.IsAbsError ? LanguageHelper.CombineMultiLanguage(new List<string>() { languageResource["LAN_AbsoluteError"], languageResource["LAN_Colon"], languageResource["LAN_InstrumentRange"] }) : LanguageHelper.CombineMultiLanguage(new List<string>() { languageResource["LAN_RelativeError"], languageResource["LAN_Colon"], languageResource["LAN_InstrumentRange"] });
                ErrorRangeKeyboard keyBoard = new ErrorRangeKeyboard(tip, keyboardUnitRange, unitId, unitAbbrev, true, -1, SelectRangeError.IsAbsError, errorValue);
                if (keyBoard.ShowDialog().Value)
                {
                    SelectRangeError.RangeLowLimit = keyBoard.RangeUnitKeyBoardReturnValue.Lower;
                    SelectRangeError.RangeUpperLimit = keyBoard.RangeUnitKeyBoardReturnValue.Upper;
                    SelectRangeError.UnitId = keyBoard.UnitId;
                    SelectRangeError.UnitName = keyBoard.UnitText;
                    SelectRangeError.ErrorValue = keyBoard.ErrorValue;
                    SelectRangeError.RefreshRangeError();
                }
            }
        }

        /// <summary>
        /// Holds up to two items: position 0 is the non-ATM item, or the ATM item when there are no
        /// non-ATM ranges, and position 1 is the ATM item. The list is filled in the constructor,
        /// and SetProperty notifies only when the whole list is replaced.
        /// </summary>
        private List<ErrorItem> _SystemErrorList = new List<ErrorItem>();
        public List<ErrorItem> SystemErrorList
        {
            get { return _SystemErrorList; }
            set { SetProperty(ref _SystemErrorList, value); }
        }

        /// <summary>
        /// Filled with four custom items in the constructor; as with SystemErrorList, only
        /// replacing the list raises a change notification.
        /// </summary>
        private List<ErrorItem> _CustomErrorList = new List<ErrorItem>();
        public List<ErrorItem> CustomErrorList
        {
            get { return _CustomErrorList; }
            set { SetProperty(ref _CustomErrorList, value); }
        }

        /// <summary>
        /// The setter recalculates straight after storing the value, so the displayed result
        /// follows the chosen mode; it recalculates even when the value is unchanged.
        /// </summary>
        private bool _IsCustomErrorCalculate = false;
        public bool IsCustomErrorCalculate
        {
            get { return _IsCustomErrorCalculate; }
            set 
            {
                SetProperty(ref _IsCustomErrorCalculate, value);
                CalculateError(0);
            }
        }

        /// <summary>
        /// When false, CalculateError skips SystemErrorList[1]. When there are no non-ATM ranges,
        /// the ATM item sits at position 0 and is still counted.
        /// </summary>
        private bool _ATMIsOnline = true;
        public bool ATMIsOnline
        {
            get { return _ATMIsOnline; }
            set { SetProperty(ref _ATMIsOnline, value); }
        }

        /// <summary>
        /// Set false by GetSystemErrorListData when no non-ATM ranges were returned.
        /// </summary>
        private bool _ControlModuleIsOnline = true;
        public bool ControlModuleIsOnline
        {
            get { return _ControlModuleIsOnline; }
            set { SetProperty(ref _ControlModuleIsOnline, value); }
        }
        #endregion

        #region 选择量程单位
        public IRelayCommand SelectUnitCommand { set; get; }
        #endregion
        /// <summary>
        /// Order matters here: both lists must exist before the callbacks are wired, and
        /// ATMIsOnline must be read before the first CalculateError. IsCustomErrorCalculate starts
        /// false, so the first pass uses system errors and fixes the display unit from the first
        /// system item.
        /// </summary>
        public CompositeErrorCalculationViewModel()
        {
            SelectUnitCommand = new RelayCommand(SelectUnit);
            GetSystemErrorListData();
            GetCustomErrorListData();
            for (int i = 0; i < SystemErrorList.Count; i++)
            {
                SystemErrorList[i].CalculateErrorAction = CalculateError;
            }
            for (int i = 0; i < CustomErrorList.Count; i++)
            {
                CustomErrorList[i].CalculateErrorAction = CalculateError;
            }
            ATMIsOnline = ControllerAPI.GetLiveData().ATMIsOnline;
            CalculateError(0);
        }

        /// <summary>
        /// Fetches the pressure-module collections and turns each range into a relative RangeError.
        /// Ranges of ATM boards go into one list and all other ranges into another, each list
        /// spanning every module of its kind, and each non-empty list becomes one SystemErrorList
        /// item with its first range preselected.
        /// </summary>
        private void GetSystemErrorListData()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            List<RangeError> list = new List<RangeError>();
            List<RangeError> list2 = new List<RangeError>();
            NngErrorCalculationPMCollections calculationPMCollections = APPAPI.GetErrorCalculationPMCollections();
            for (int i = 0; i < calculationPMCollections.PMs.Count; i++)
            {
                if (calculationPMCollections.PMs[i].BoardPMType != BoardPMType.ATM)
                {
                    for (int x = 0; x < calculationPMCollections.PMs[i].Ranges.Count; x++)
                    {
                        RangeError item = new RangeError();
                        // Index counts across all non-ATM modules, for example two ranges of one
                        // module get 0 and 1 and the next module's first range gets 2, matching
                        // the position that SelectErrorChanged indexes into.
                        item.Index = list.Count;
                        int Decimals = calculationPMCollections.PMs[i].Ranges[x].Decimals;
                        // Limits are rounded to the range's own Decimals before they are used in
                        // the span upper minus lower.
                        item.RangeLowLimit = Math.Round(calculationPMCollections.PMs[i].Ranges[x].LRV, Decimals);
                        item.RangeUpperLimit = Math.Round(calculationPMCollections.PMs[i].Ranges[x].URV, Decimals);
                        item.UnitId = calculationPMCollections.PMs[i].Ranges[x].UnitId;
                        item.UnitName = (Units.GetUnitById(item.UnitId) as PressureUnit).Name;
                        // AccuracyValue is scaled to a percent, and CalculateError multiplies by
                        // 0.01 again: for a 0–200 range with accuracy 0.0005, ErrorValue is 0.05
                        // and the error is 200 × 0.05 × 0.01 = 0.1.
                        item.ErrorValue = calculationPMCollections.PMs[i].Ranges[x].AccuracyValue * 100d;
                        item.IsAbsError = false;
                        list.Add(item);
                    }
                }
                else
                {
                    for (int x = 0; x < calculationPMCollections.PMs[i].Ranges.Count; x++)
                    {
                        RangeError item = new RangeError();
                        // ATM ranges from all modules share one list, so Index follows the list
                        // position.
                        item.Index = list2.Count;
                        int Decimals = calculationPMCollections.PMs[i].Ranges[x].Decimals;
                        item.RangeLowLimit = Math.Round(calculationPMCollections.PMs[i].Ranges[x].LRV, Decimals);
                        item.RangeUpperLimit = Math.Round(calculationPMCollections.PMs[i].Ranges[x].URV, Decimals);
                        item.UnitId = calculationPMCollections.PMs[i].Ranges[x].UnitId;
                        item.UnitName = (Units.GetUnitById(item.UnitId) as PressureUnit).Name;
                        item.ErrorValue = calculationPMCollections.PMs[i].Ranges[x].AccuracyValue * 100d;
                        item.IsAbsError = false;
                        list2.Add(item);
                    }
                }
            }

            // With non-ATM ranges present, that item gets suffix 1 and the ATM item suffix 2 at
            // position 1, the position ATMIsOnline can exclude.
            if (list.Count > 0)
            {
                SystemErrorList.Add(new ErrorItem()
                {
                    ErrorName = languageResource["LAN_Application_Error"] + (1).ToString(),
                    RangeErrorList = new ObservableCollection<RangeError>(list),
                    SelectRangeError = list[0]
                });

                if (list2.Count > 0)
                {
                    SystemErrorList.Add(new ErrorItem()
                    {
                        ErrorName = languageResource["LAN_Application_Error"] + (2).ToString(),
                        RangeErrorList = new ObservableCollection<RangeError>(list2),
                        SelectRangeError = list2[0],
                    });
                }
            }
            else
            {
                // Without non-ATM ranges, the ATM item alone gets suffix 1 at position 0; if both
                // lists are empty, SystemErrorList stays empty and the system result is 0.
                ControlModuleIsOnline = false;
                if (list2.Count > 0)
                {
                    SystemErrorList.Add(new ErrorItem()
                    {
                        ErrorName = languageResource["LAN_Application_Error"] + (1).ToString(),
                        RangeErrorList = new ObservableCollection<RangeError>(list2),
                        SelectRangeError = list2[0]
                    });
                }
            }

        }

        /// <summary>
        /// Builds four custom items, each with its own pair of "Delete"/"Edit" entries, since
        /// entries are mutated when values are entered. Items start in add status with no
        /// SelectRangeError, so CalculateError skips them until the user picks an entry.
        /// </summary>
        private void GetCustomErrorListData()
        {
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            List<RangeError> list = new List<RangeError>()
            {
                new RangeError(){Index=0,IsCustomError=true,ContentKey="Delete",IsAbsError=false},
                new RangeError(){Index=1,IsCustomError=true,ContentKey="Edit",IsAbsError=true}
            };
            List<RangeError> list2 = new List<RangeError>()
            {
                new RangeError(){Index=0,IsCustomError=true,ContentKey="Delete",IsAbsError=false},
                new RangeError(){Index=1,IsCustomError=true,ContentKey="Edit",IsAbsError=true}
            };
            List<RangeError> list3 = new List<RangeError>()
            {
                new RangeError(){Index=0,IsCustomError=true,ContentKey="Delete",IsAbsError=false},
                new RangeError(){Index=1,IsCustomError=true,ContentKey="Edit",IsAbsError=true}
            };
            List<RangeError> list4 = new List<RangeError>()
            {
                new RangeError(){Index=0,IsCustomError=true,ContentKey="Delete",IsAbsError=false},
                new RangeError(){Index=1,IsCustomError=true,ContentKey="Edit",IsAbsError=true}
            };
            CustomErrorList.Add(new ErrorItem()
            {
                ErrorName = languageResource["LAN_Application_Error"] + (1).ToString(),
                IsAddStatus = true,
                RangeErrorList = new ObservableCollection<RangeError>(list),
            });
            CustomErrorList.Add(new ErrorItem()
            {
                ErrorName = languageResource["LAN_Application_Error"] + (2).ToString(),
                IsAddStatus = true,
                RangeErrorList = new ObservableCollection<RangeError>(list2),
            });
            CustomErrorList.Add(new ErrorItem()
            {
                ErrorName = languageResource["LAN_Application_Error"] + (3).ToString(),
                IsAddStatus = true,
                RangeErrorList = new ObservableCollection<RangeError>(list3),
            });
            CustomErrorList.Add(new ErrorItem()
            {
                ErrorName = languageResource["LAN_Application_Error"] + (4).ToString(),
                IsAddStatus = true,
                RangeErrorList = new ObservableCollection<RangeError>(list4),
            });
        }

        /// <summary>
        /// Opens the system settings window modally.
        /// </summary>
        public override void SystemSettings()
        {
            SystemSettingWindow window = new SystemSettingWindow();
            window.ShowDialog();
        }
        /// <summary>
        /// Sums the squares of every counted component after converting each to the display unit,
        /// then takes the square root: components of 3 kPa and 4 kPa give √25 = 5 kPa. Relative
        /// errors are span × ErrorValue × 0.01 and absolute errors are ErrorValue itself.
        /// </summary>
        private void CalculateError(int index)
        {
            if (IsCustomErrorCalculate)
            {
                #region 自定义误差计算
                //量程单位取第一个自定义误差的量程单位，如果没有，则为kPa
                PressureUnit compositeUnit = PressureUnit.kPa;
                if (_CompositeErrorUnitId == int.MinValue)
                {
                    // If the first custom item has nothing selected yet, kPa is used for this pass
                    // but the id stays unset, so a later pass can still adopt that item's unit.
                    if (CustomErrorList.Count > 0 && CustomErrorList[0].SelectRangeError != null)
                    {
                        compositeUnit = Units.GetUnitById(CustomErrorList[0].SelectRangeError.UnitId) as PressureUnit;
                        CompositeErrorUnit = compositeUnit.Name;
                        _CompositeErrorUnitId = compositeUnit.Id;
                    }
                }
                else
                {
                    compositeUnit = Units.GetUnitById(_CompositeErrorUnitId) as PressureUnit;
                    CompositeErrorUnit = compositeUnit.Name;
                }
                double unitError = 0;
                for (int i = 0; i < CustomErrorList.Count; i++)
                {
                    // Custom items the user has not touched have no selection and are left out of
                    // the sum.
                    if (CustomErrorList[i].SelectRangeError == null)
                        continue;
                    PressureUnit errorUnit = Units.GetUnitById(CustomErrorList[i].SelectRangeError.UnitId) as PressureUnit;
                    double resolveError = 0;
                    // A selected entry still in add status adds zero to the sum.
                    if (!CustomErrorList[i].SelectRangeError.IsAddStatus)
                    {
                        if (!CustomErrorList[i].SelectRangeError.IsAbsError)
                        {
                            resolveError = (CustomErrorList[i].SelectRangeError.RangeUpperLimit - CustomErrorList[i].SelectRangeError.RangeLowLimit) * CustomErrorList[i].SelectRangeError.ErrorValue * 0.01;
                        }
                        else
                        {
                            resolveError = CustomErrorList[i].SelectRangeError.ErrorValue;
                        }
                        if (errorUnit != compositeUnit)
                        {
                            resolveError = Obdalio.Core.Unit.Convert(resolveError, errorUnit, compositeUnit);
                        }
                    }
                    unitError += resolveError * resolveError;
                }
                _RealCompositeErrorValue = Math.Sqrt(unitError);
                // The display value is rounded to 5 decimals while the unrounded value stays in
                // _RealCompositeErrorValue.
                CompositeErrorValue = Math.Round(_RealCompositeErrorValue, 5);
                #endregion
            }
            else
            {
                #region 系统默认误差计算
                //量程单位取第一个系统默认误差的量程单位，如果没有，则为kPa
                PressureUnit compositeUnit = PressureUnit.kPa;
                // Same unit rule as the custom branch, using the first system item's preselected
                // range.
                if (_CompositeErrorUnitId == int.MinValue)
                {
                    if (SystemErrorList.Count > 0 && SystemErrorList[0].SelectRangeError != null)
                    {
                        compositeUnit = Units.GetUnitById(SystemErrorList[0].SelectRangeError.UnitId) as PressureUnit;
                        CompositeErrorUnit = compositeUnit.Name;
                        _CompositeErrorUnitId = compositeUnit.Id;
                    }
                }
                else
                {
                    compositeUnit = Units.GetUnitById(_CompositeErrorUnitId) as PressureUnit;
                    CompositeErrorUnit = compositeUnit.Name;
                }
                double unitError = 0;
                for (int i = 0; i < SystemErrorList.Count; i++)
                {
                    // Position 1 is the ATM item, which is left out while the ATM module is
                    // offline.
                    if (i == 1 && ATMIsOnline == false)
                        continue;
                    // System items are always created with their first range selected, so no null
                    // check is made here.
                    PressureUnit errorUnit = Units.GetUnitById(SystemErrorList[i].SelectRangeError.UnitId) as PressureUnit;
                    double resolveError = 0;
                    if (!SystemErrorList[i].SelectRangeError.IsAbsError)
                    {
                        resolveError = (SystemErrorList[i].SelectRangeError.RangeUpperLimit - SystemErrorList[i].SelectRangeError.RangeLowLimit) * SystemErrorList[i].SelectRangeError.ErrorValue * 0.01;
                    }
                    else
                    {
                        resolveError = SystemErrorList[i].SelectRangeError.ErrorValue;
                    }
                    // A NaN component is skipped so that it cannot turn the whole sum into NaN.
                    if (double.IsNaN(resolveError))
                    {
                        continue;
                    }
                    if (errorUnit != compositeUnit)
                    {
                        resolveError = Obdalio.Core.Unit.Convert(resolveError, errorUnit, compositeUnit);
                    }
                    unitError += resolveError * resolveError;
                }
                _RealCompositeErrorValue = Math.Sqrt(unitError);
                CompositeErrorValue = Math.Round(_RealCompositeErrorValue, 5);
                #endregion
            }
        }
        /// <summary>
        /// Opens the unit picker on the current unit. On confirm it converts the stored unrounded
        /// result from the previous unit to the chosen one instead of recomputing; the new id is
        /// then used by later CalculateError passes.
        /// </summary>
        private void SelectUnit()
        {
            SelectUnitWindow window = new SelectUnitWindow("", _CompositeErrorUnitId, true);
            // The cast assumes ShowDialog returns a non-null result.
            if ((bool)window.ShowDialog())
            {
                PressureUnit preUnit = Units.GetUnitById(_CompositeErrorUnitId) as PressureUnit;
                _CompositeErrorUnitId = (window.DataContext as SelectUnitViewModel).SelectUnitID;
                PressureUnit selectUnit = Units.GetUnitById(_CompositeErrorUnitId) as PressureUnit;
                CompositeErrorUnit = selectUnit.Name;
                _RealCompositeErrorValue = Obdalio.Core.Unit.Convert(_RealCompositeErrorValue, preUnit, selectUnit);
                CompositeErrorValue = Math.Round(_RealCompositeErrorValue, 5);
            }
        }
    }
}
