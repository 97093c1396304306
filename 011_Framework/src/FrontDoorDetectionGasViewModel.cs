/*
 * Keeps a window's bindable state in step with ControllerAPI live data while the cabinet front
 * door is open, and asks the window to close as soon as a frame reports the door closed. Each
 * frame writes the main pressure, the accumulator pressure and its color, and the PMH, PML and ATM
 * module pressures into properties. GetModuleInfo builds the module rows from
 * SystemAPI.GetPMCabinInfo. ReceiveLiveData either patches those rows in place or clears and
 * rebuilds them when a row's online state no longer matches live data. Vent requests venting and
 * reports failure in a dialog. IgnoreFrontDoor tracks a tag sequence across button presses, and
 * only the completed sequence offers to stop front-door checking.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Framework
{
    public class FrontDoorDetectionGasViewModel : WindowViewModelMainBase
    {
        #region 属性
        /// <summary>
        /// Holds the value text, a space and the unit text; ReceiveLiveData builds it on every
        /// frame while the door is open.
        /// </summary>
        public string RealTimePressure
        {
            get
            {
                return _RealTimePressure;
            }
            set
            {
                SetProperty(ref _RealTimePressure, value);
            }
        }

        public string AccumulatorPressure
        {
            get
            {
                return _AccumulatorPressure;
            }
            set
            {
                SetProperty(ref _AccumulatorPressure, value);
            }
        }

        public string AccumulatorPressureUnit
        {
            get
            {
                return _AccumulatorPressureUnit;
            }
            set
            {
                SetProperty(ref _AccumulatorPressureUnit, value);
            }
        }

        /// <summary>
        /// Color string for the accumulator pressure; ReceiveLiveData switches it between the
        /// default below and the over-range value.
        /// </summary>
        public string AccumulatorPressureColor
        {
            get
            {
                return _AccumulatorPressureColor;
            }
            set
            {
                SetProperty(ref _AccumulatorPressureColor, value);
            }
        }

        /// <summary>
        /// ReceiveLiveData mutates the items or clears and refills the collection, but never
        /// assigns a new collection, so the bound instance stays the same.
        /// </summary>
        public ObservableCollection<ModuleInfo> ModuleInfoList
        {
            get
            {
                return _ModuleInfoList;
            }
            set
            {
                SetProperty(ref _ModuleInfoList, value);
            }
        }

        public System.Windows.Input.ICommand VentCommand { get; private set; }

        /// <summary>
        /// Receives the tag of the pressed control; IgnoreFrontDoor decides whether the tag
        /// extends, keeps or resets the sequence.
        /// </summary>
        public IRelayCommand<string> IgnoreFrontDoorCommand { get; private set; }
        #endregion

        /// <summary>
        /// 是否打开了柜门
        /// </summary>
        private bool _IsFrontDoorOpened = false;
        /// <summary>
        /// Tags accepted so far, always a prefix of "1" to "6" in order; an out-of-order tag
        /// empties it, and Vent empties it too.
        /// </summary>
        private List<string> _IgnoreFrontDoorCodeList = new List<string>();
        private string _RealTimePressure = string.Empty;
        private string _AccumulatorPressure = string.Empty;
        private string _AccumulatorPressureUnit = string.Empty;
        /// <summary>
        /// Same value ReceiveLiveData restores when the accumulator is not over range.
        /// </summary>
        private string _AccumulatorPressureColor = "#0053DE";
        private ObservableCollection<ModuleInfo> _ModuleInfoList = new ObservableCollection<ModuleInfo>();

        public FrontDoorDetectionGasViewModel()
        {
            VentCommand = new RelayCommand(Vent);

            IgnoreFrontDoorCommand = new RelayCommand<string>(IgnoreFrontDoor);

            // Fills the still-empty collection before any frame arrives; GetModuleInfo only
            // appends.
            GetModuleInfo();

            //监听数据实时更新
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            // Removing first keeps the handler from being attached twice for this instance; the
            // handler removes itself once the door is reported closed.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// 接收实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        {
            // Stored before the close check; nothing outside this handler reads it.
            _IsFrontDoorOpened = liveData.FrontDoorIsOpened;

            // A closed door ends the window: closing is requested, the handler is detached so
            // later frames no longer reach this view model, and no property of this frame is
            // updated.
            if (!_IsFrontDoorOpened)
            {
                //关闭窗口
                RaiseCloseRequest(false);
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                return;
            }
            // For example, a value text of "1.25" and a unit text of "MPa" give "1.25 MPa".
            RealTimePressure = liveData.ValueText + " " + liveData.UnitText;

            // Only the first accumulator entry is used. If there is none, the accumulator text,
            // unit and color all keep their previous values, even if the over-range flag changed.
            var infoZC = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.Accumulator);
            if (infoZC != null)
            {
                AccumulatorPressure = infoZC.ValueText;
                AccumulatorPressureUnit = infoZC.UnitText;

                if (liveData.AccumulatorOverRange)
                {
                    AccumulatorPressureColor = "#C9353F";
                }
                else
                {
                    AccumulatorPressureColor = "#0053DE";
                }
            }

            //模块信息
            var infoH = ModuleInfoList.FirstOrDefault(o => o.ModuleType == BoardPMType.PMH);
            // Only the first row of each type is looked up. A changed online state rebuilds every
            // row from SystemAPI instead of patching the flag, so serial, version and ranges are
            // reread, and no PMH pressure is copied on that frame.
            if(infoH != null && infoH.IsOnline != liveData.IPMHIsOnline)
            {
                //重新建立模块信息
                ModuleInfoList.Clear();
                GetModuleInfo();
            }
            else if(infoH != null)
            {
                infoH.PressureValue = liveData.IPMH_PValueText;
                infoH.PressureUnit = liveData.IPMH_UnitText;
            }

            // This looks up the list as left by the PMH step, so after a rebuild there it finds
            // the fresh instance. If both online states changed, the list is cleared and rebuilt
            // twice in one frame.
            var infoL = ModuleInfoList.FirstOrDefault(o => o.ModuleType == BoardPMType.PML);
            if(infoL != null && infoL.IsOnline != liveData.IPMLIsOnline)
            {
                //重新建立模块信息
                ModuleInfoList.Clear();
                GetModuleInfo();
            }
            else if (infoL != null)
            {
                infoL.PressureValue = liveData.IPML_PValueText;
                infoL.PressureUnit = liveData.IPML_UnitText;
            }

            var infoATM = ModuleInfoList.FirstOrDefault(o => o.ModuleType == BoardPMType.ATM);
            // The ATM entry shows live values only when live data reports an ATM module that is
            // online. If the entry was offline, the list is rebuilt instead so it picks up the new
            // state.
            if(infoATM !=null && liveData.ATMType == BoardPMType.ATM && liveData.ATMIsOnline)
            {
                if (infoATM.IsOnline)
                {
                    infoATM.PressureValue = liveData.ATMPM_PValueText;
                    infoATM.PressureUnit = liveData.ATMPM_UnitText;
                }
                else
                {
                    //重新建立模块信息
                    ModuleInfoList.Clear();
                    GetModuleInfo();
                }
            }
            else if(infoATM !=null && infoATM.IsOnline)
            {
                //重新建立模块信息
                ModuleInfoList.Clear();
                // Reached when the row is shown online but live data does not report an online ATM
                // module. A row that is already offline in that case is left as it is, with its
                // last pressure text.
                GetModuleInfo();
            }
        }

        /// <summary>
        /// 获取模块信息
        /// </summary>
        private void GetModuleInfo()
        {
            var resource = LanguageHelper.LanguageResource;
            // Every call appends rows, so each caller in ReceiveLiveData clears ModuleInfoList
            // first.
            var info = SystemAPI.GetPMCabinInfo();

            for (int i = 0; i < info.PModules.Count; i++)
            {
                var moduleInfo = new ModuleInfo();
                // Index and Tag both hold the 1-based position in PModules; for example, the third
                // module gets Index 3 and Tag "3".
                moduleInfo.Index = i + 1;
                moduleInfo.Tag = (i + 1).ToString();
                moduleInfo.ModuleType = info.PModules[i].PMType;
                moduleInfo.SN = info.PModules[i].SN;
                moduleInfo.Version = info.PModules[i].Version;
                moduleInfo.IsOnline = info.PModules[i].IsOnline;

                // A single range gets the plain title. Otherwise each title gets a 1-based suffix,
                // so two ranges become the title followed by "1" and by "2". A module with no
                // ranges goes through the loop zero times and gets an empty range list.
                if (info.PModules[i].Ranges.Count == 1)
                {
                    var rangeInfo = new RangeInfo();
                    rangeInfo.Title = resource["LAN_InstrumentRange"];
                    rangeInfo.Error = info.PModules[i].Ranges[0].Accuracy;
                    rangeInfo.Range = info.PModules[i].Ranges[0].RangeText;
                    moduleInfo.RangeInfoList.Add(rangeInfo);
                }
                else
                {
                    for (int j = 0; j < info.PModules[i].Ranges.Count; j++)
                    {
                        var rangeInfo = new RangeInfo();
                        rangeInfo.Title = resource["LAN_InstrumentRange"] + (j + 1).ToString();
                        rangeInfo.Error = info.PModules[i].Ranges[j].Accuracy;
                        rangeInfo.Range = info.PModules[i].Ranges[j].RangeText;
                        moduleInfo.RangeInfoList.Add(rangeInfo);
                    }
                }

                ModuleInfoList.Add(moduleInfo);
            }

        }

        /// <summary>
        /// 放空并退出互锁
        /// </summary>
        private void Vent()
        {
            // Any partly entered ignore sequence is dropped whenever this command runs.
            _IgnoreFrontDoorCodeList.Clear();
            //放空并退出互锁;控制参数设置
            bool b = ControllerAPI.SetVent();
            // Only a false result is reported. On success nothing is shown here, and the window
            // stays open until live data reports the door closed.
            if (!b)
            {
                var resource = LanguageHelper.LanguageResource;
                //显示操作失败
                InformationDialog dialog = new InformationDialog(resource["LAN_Evacuate"], CombineMultiLanguage(new List<string>() { resource["LAN_Evacuate"], resource["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// A tag from "2" to "6" is appended only when the list holds exactly the tags before it,
        /// otherwise the list is cleared; either way the method returns. "1" starts the sequence
        /// from empty. On a non-empty list, "1" falls through to the checks after the switch: after
        /// the full sequence 1 to 6 it opens the confirmation, and otherwise it empties the list.
        /// For example, 1,2,3,4,5,6 then 1 shows the dialog, while 1,3 clears at "3". Unknown tags
        /// leave the list unchanged.
        /// </summary>
        private void IgnoreFrontDoor(string tag)
        {
            switch (tag)
            {
                case "1":
                    if (_IgnoreFrontDoorCodeList.Count == 0)
                    {
                        _IgnoreFrontDoorCodeList.Add("1");
                        return;
                    }
                    break;
                case "2":
                    if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1" }))
                    {
                        _IgnoreFrontDoorCodeList.Add("2");
                    }
                    else
                    {
                        _IgnoreFrontDoorCodeList.Clear();
                    }
                    return;
                case "3":
                    if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1", "2" }))
                    {
                        _IgnoreFrontDoorCodeList.Add("3");
                    }
                    else
                    {
                        _IgnoreFrontDoorCodeList.Clear();
                    }
                    return;
                case "4":
                    if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1", "2", "3" }))
                    {
                        _IgnoreFrontDoorCodeList.Add("4");
                    }
                    else
                    {
                        _IgnoreFrontDoorCodeList.Clear();
                    }
                    return;
                case "5":
                    if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1", "2", "3", "4" }))
                    {
                        _IgnoreFrontDoorCodeList.Add("5");
                    }
                    else
                    {
                        _IgnoreFrontDoorCodeList.Clear();
                    }
                    return;
                case "6":
                    if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1", "2", "3", "4", "5" }))
                    {
                        _IgnoreFrontDoorCodeList.Add("6");
                    }
                    else
                    {
                        _IgnoreFrontDoorCodeList.Clear();
                    }
                    return;
                default:
                    return;
            }
            // Pressing "1" again straight after "1" keeps the sequence that was started instead of
            // resetting it.
            if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1" }))
            {
                return;
            }

            if (_IgnoreFrontDoorCodeList.SequenceEqual(new List<string>() { "1", "2", "3", "4", "5", "6" }))
            {
                var lanResource = LanguageHelper.LanguageResource;
                QuestionDialog dialog = new QuestionDialog(lanResource["LAN_Tip"], lanResource["LAN_CloseFrontDoorTip"], "", "");
                // Only a true dialog result passes false to SystemAPI.SetIsCheckFrontDoor. The
                // sequence is cleared whatever the answer, so a new attempt starts from "1".
                if ((bool)dialog.ShowDialog())
                {
                    SystemAPI.SetIsCheckFrontDoor(false);
                }
                _IgnoreFrontDoorCodeList.Clear();
            }
            else
            {
                _IgnoreFrontDoorCodeList.Clear();
            }
        }

        /// <summary>
        /// Bindable row for one pressure module, filled by GetModuleInfo. PressureValue and
        /// PressureUnit stay empty until ReceiveLiveData writes them, which it does only for PMH,
        /// PML and ATM rows.
        /// </summary>
        public class ModuleInfo : ObservableObject
        {
            public string Tag
            {
                get
                {
                    return _Tag;
                }
                set
                {
                    SetProperty(ref _Tag, value);
                }
            }

            public int Index
            {
                get
                {
                    return _Index;
                }
                set
                {
                    SetProperty(ref _Index, value);
                }
            }

            public BoardPMType ModuleType
            {
                get
                {
                    return _ModuleType;
                }
                set
                {
                    SetProperty(ref _ModuleType, value);
                }
            }

            public string SN
            {
                get
                {
                    return _SN;
                }
                set
                {
                    SetProperty(ref _SN, value);
                }
            }

            public string Version
            {
                get
                {
                    return _Version;
                }
                set
                {
                    SetProperty(ref _Version, value);
                }
            }

            public ObservableCollection<RangeInfo> RangeInfoList
            {
                get
                {
                    return _RangeInfoList;
                }
                set
                {
                    SetProperty(ref _RangeInfoList, value);
                }
            }

            public string PressureValue
            {
                get
                {
                    return _PressureValue;
                }
                set
                {
                    SetProperty(ref _PressureValue, value);
                }
            }

            public string PressureUnit
            {
                get
                {
                    return _PressureUnit;
                }
                set
                {
                    SetProperty(ref _PressureUnit, value);
                }
            }

            public bool IsOnline
            {
                get
                {
                    return _IsOnline;
                }
                set
                {
                    SetProperty(ref _IsOnline, value);
                }
            }

            private string _Tag = string.Empty;
            /// <summary>
            /// Stays -1 until GetModuleInfo assigns the 1-based position.
            /// </summary>
            private int _Index = -1;
            private BoardPMType _ModuleType;
            private string _SN = string.Empty;
            private string _Version = string.Empty;
            private ObservableCollection<RangeInfo> _RangeInfoList = new ObservableCollection<RangeInfo>();
            private string _PressureValue = string.Empty;
            private string _PressureUnit = string.Empty;
            /// <summary>
            /// GetModuleInfo overwrites this with the cabinet info's flag, and ReceiveLiveData
            /// compares it with live data to decide whether to rebuild.
            /// </summary>
            private bool _IsOnline = true;
        }

        /// <summary>
        /// One measuring range of a module: Error carries the range's Accuracy text and Range its
        /// RangeText, and GetModuleInfo numbers the Title when a module has several ranges.
        /// </summary>
        public class RangeInfo : ObservableObject
        {
            public string Title
            {
                get
                {
                    return _Title;
                }
                set
                {
                    SetProperty(ref _Title, value);
                }
            }

            public string Error
            {
                get
                {
                    return _Error;
                }
                set
                {
                    SetProperty(ref _Error, value);
                }
            }

            public string Range
            {
                get
                {
                    return _Range;
                }
                set
                {
                    SetProperty(ref _Range, value);
                }
            }

            private string _Title = string.Empty;
            private string _Error = string.Empty;
            private string _Range = string.Empty;
        }
    }
}
