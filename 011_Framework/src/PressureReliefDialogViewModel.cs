/*
 * Runs the pressure-relief dialog. On construction it reads whether the controller uses a liquid
 * circuit, starts exhaust on the controller, and begins listening to live data. Each update copies
 * the unit and status into a local LiveData, fills either the liquid or the gas detail object
 * depending on IsLiquidControl, and tracks exhaust progress. At progress 100 the dialog vents,
 * detaches, shows a success tip and closes with true. Above 100 it vents, detaches and shows an
 * error tip but stays open. Exit vents, detaches and closes with false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Controller;

namespace Framework
{
    /// <summary>
    /// 卸压界面视图模型
    /// </summary>
    public class PressureReliefDialogViewModel : WindowViewModelMainBase
    {
        #region 属性
        /// <summary>
        /// Set once in the constructor from ControllerAPI.IsLiquidControl. It decides which detail
        /// object each live update fills.
        /// </summary>
        private bool _IsLiquidControl;
        /// <summary>
        /// 退出命令
        /// </summary>
        public IRelayCommand ExitCommand { get; private set; }

        /// <summary>
        /// 提示文字
        /// </summary>
        private string _TipText = string.Empty;
        /// <summary>
        /// Start sets this to the in-progress text and StopTest clears it. After that it holds the
        /// success or failure text once exhaust finishes.
        /// </summary>
        public string TipText
        {
            get { return _TipText; }
            set { SetProperty(ref _TipText, value); }
        }

        /// <summary>
        /// 实时数据
        /// </summary>
        private LiveData _LiveData = new LiveData();
        /// <summary>
        /// This is a local object, not the one passed with each event. Only UnitID, UnitText and
        /// ControlStatus are copied into it, so its other members keep the values from
        /// construction.
        /// </summary>
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { SetProperty(ref _LiveData, value); }
        }

        /// <summary>
        /// 控制进度
        /// </summary>
        private int _ControlExecutinngProgress = 0;
        /// <summary>
        /// Updated only while the status is Exhaust. In ReceiveLiveData, 100 means success and any
        /// value above 100 means failure.
        /// </summary>
        public int ControlExecutinngProgress
        {
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }

        /// <summary>
        /// 是否是液体管路
        /// </summary>
        public bool IsLiquidControl
        {
            // Read by ReceiveLiveData on every update. Changing it after construction switches
            // which circuit object is filled from the next update on.
            get { return _IsLiquidControl; }
            set { SetProperty(ref _IsLiquidControl, value); }
        }

        /// <summary>
        /// 液路数据
        /// </summary>
        private LiquidCircuitInfoData _LiquidCircuitInfo = new LiquidCircuitInfoData();
        /// <summary>
        /// Filled only when IsLiquidControl is true, from the eight texts copied in
        /// ReceiveLiquidCircuitInfo.
        /// </summary>
        public LiquidCircuitInfoData LiquidCircuitInfo
        {
            get { return _LiquidCircuitInfo; }
            set { SetProperty(ref _LiquidCircuitInfo, value); }
        }

        /// <summary>
        /// 气路数据
        /// </summary>
        private GasCircuitInfoData _GasCircuitInfo = new GasCircuitInfoData();
        /// <summary>
        /// Filled only on the gas path. ReceiveGasCircuitInfo writes its S1, S2, VIn and VOut
        /// texts.
        /// </summary>
        public GasCircuitInfoData GasCircuitInfo
        {
            get { return _GasCircuitInfo; }
            set { SetProperty(ref _GasCircuitInfo, value); }
        }

        /// <summary>
        /// 液体控制数据
        /// </summary>
        public class LiquidCircuitInfoData : ObservableObject
        {
            /// <summary>
            /// 低压气路实时压力
            /// </summary>
            private string _PML;
            /// <summary>
            /// Unlike in GasCircuitInfoData, these string fields have no initializer, so they are
            /// null until the first liquid update writes them. Pressures and valve positions are
            /// kept as the controller's display text, not as numbers.
            /// </summary>
            public string PML
            {
                get { return _PML; }
                set { SetProperty(ref _PML, value); }
            }

            /// <summary>
            /// 高压气路实时压力
            /// </summary>
            private string _PMH;
            public string PMH
            {
                get { return _PMH; }
                set { SetProperty(ref _PMH, value); }
            }

            /// <summary>
            /// 大气压
            /// </summary>
            private string _Pin;
            public string Pin
            {
                get { return _Pin; }
                set { SetProperty(ref _Pin, value); }
            }

            /// <summary>
            /// 控压点
            /// </summary>
            private string _Pctl;
            public string Pctl
            {
                get { return _Pctl; }
                set { SetProperty(ref _Pctl, value); }
            }

            /// <summary>
            /// 本端输入阀
            /// </summary>
            private string _VinL;
            public string VinL
            {
                get { return _VinL; }
                set { SetProperty(ref _VinL, value); }
            }

            /// <summary>
            /// 本端输出阀
            /// </summary>
            private string _VoutL;
            public string VoutL
            {
                get { return _VoutL; }
                set { SetProperty(ref _VoutL, value); }
            }

            /// <summary>
            /// 标端输入阀
            /// </summary>
            private string _VinH;
            public string VinH
            {
                get { return _VinH; }
                set { SetProperty(ref _VinH, value); }
            }

            /// <summary>
            /// 标端输出阀
            /// </summary>
            private string _VoutH;
            public string VoutH
            {
                get { return _VoutH; }
                set { SetProperty(ref _VoutH, value); }
            }

            /// <summary>
            /// 缓冲阀
            /// </summary>
            private bool _Viso;
            /// <summary>
            /// Holds the buffer valve state as a bool, while VisoText carries its open or closed
            /// text separately.
            /// </summary>
            public bool Viso
            {
                get { return _Viso; }
                set { SetProperty(ref _Viso, value); }
            }

            /// <summary>
            /// 缓冲阀文本 开启关闭
            /// </summary>
            private string _VisoText;
            public string VisoText
            {
                get { return _VisoText; }
                set { SetProperty(ref _VisoText, value); }
            }

            /// <summary>
            /// 真空泵出口阀
            /// </summary>
            private string _PumpOut;
            public string PumpOut
            {
                get { return _PumpOut; }
                set { SetProperty(ref _PumpOut, value); }
            }

            /// <summary>
            /// 真空泵转速
            /// </summary>
            private float _PumpRpm;
            /// <summary>
            /// PumpRpm and PistonRpm are floats starting at 0, while the other pump and piston
            /// readings are strings.
            /// </summary>
            public float PumpRpm
            {
                get { return _PumpRpm; }
                set { SetProperty(ref _PumpRpm, value); }
            }

            /// <summary>
            /// 真空泵电流
            /// </summary>
            private string _PumpCurrent;
            public string PumpCurrent
            {
                get { return _PumpCurrent; }
                set { SetProperty(ref _PumpCurrent, value); }
            }

            /// <summary>
            /// 活塞室出口阀
            /// </summary>
            private string _PistonOut;
            public string PistonOut
            {
                get { return _PistonOut; }
                set { SetProperty(ref _PistonOut, value); }
            }

            /// <summary>
            /// 活塞室位置
            /// </summary>
            private string _PistonPos;
            public string PistonPos
            {
                get { return _PistonPos; }
                set { SetProperty(ref _PistonPos, value); }
            }

            /// <summary>
            /// 活塞电机转速
            /// </summary>
            private float _PistonRpm;
            public float PistonRpm
            {
                get { return _PistonRpm; }
                set { SetProperty(ref _PistonRpm, value); }
            }

        }
        /// <summary>
        /// 气体控制数据
        /// </summary>
        public class GasCircuitInfoData : ObservableObject
        {
            /// <summary>
            /// 气泵组合/切换异常
            /// </summary>
            private bool _IsPumpAssemblySupport = false;
            public bool IsPumpAssemblySupport
            {
                get { return _IsPumpAssemblySupport; }
                set { SetProperty(ref _IsPumpAssemblySupport, value); }
            }
            /// <summary>
            /// 低压气路实时压力
            /// </summary>
            private string _PMLText = string.Empty;
            /// <summary>
            /// Every string in this type starts empty rather than null, so bindings show blank text
            /// before the first gas update.
            /// </summary>
            public string PMLText
            {
                get { return _PMLText; }
                set { SetProperty(ref _PMLText, value); }
            }

            /// <summary>
            /// 高压气路实时压力
            /// </summary>
            private string _PMHText = string.Empty;
            public string PMHText
            {
                get { return _PMHText; }
                set { SetProperty(ref _PMHText, value); }
            }

            /// <summary>
            /// 大气压
            /// </summary>
            private string _BaroText = string.Empty;
            public string BaroText
            {
                get { return _BaroText; }
                set { SetProperty(ref _BaroText, value); }
            }

            /// <summary>
            /// 大气压单位
            /// </summary>
            private string _BaroUnit = string.Empty;
            public string BaroUnit
            {
                get { return _BaroUnit; }
                set { SetProperty(ref _BaroUnit, value); }
            }

            /// <summary>
            /// s1
            /// </summary>
            private string _S1Text = string.Empty;
            public string S1Text
            {
                get { return _S1Text; }
                set { SetProperty(ref _S1Text, value); }
            }

            /// <summary>
            /// s2
            /// </summary>
            private string _S2Text = string.Empty;
            public string S2Text
            {
                get { return _S2Text; }
                set { SetProperty(ref _S2Text, value); }
            }

            /// <summary>
            /// vin
            /// </summary>
            private string _VInText = string.Empty;
            public string VInText
            {
                get { return _VInText; }
                set { SetProperty(ref _VInText, value); }
            }

            /// <summary>
            /// vout
            /// </summary>
            private string _VOutText = string.Empty;
            public string VOutText
            {
                get { return _VOutText; }
                set { SetProperty(ref _VOutText, value); }
            }

            /// <summary>
            /// 泵
            /// </summary>
            private string _PumpText = string.Empty;
            public string PumpText
            {
                get { return _PumpText; }
                set { SetProperty(ref _PumpText, value); }
            }

            /// <summary>
            /// 泄压阀
            /// </summary>
            private bool _VVent = false;
            /// <summary>
            /// The valves VVent, V1 to V6 and IV each pair a bool with a text property. They start
            /// as false and as empty text.
            /// </summary>
            public bool VVent
            {
                get { return _VVent; }
                set { SetProperty(ref _VVent, value); }
            }

            /// <summary>
            /// 泄压阀
            /// </summary>
            private string _VVentText = string.Empty;
            public string VVentText
            {
                get { return _VVentText; }
                set { SetProperty(ref _VVentText, value); }
            }

            /// <summary>
            /// v1
            /// </summary>
            private bool _V1 = false;
            public bool V1
            {
                get { return _V1; }
                set { SetProperty(ref _V1, value); }
            }

            /// <summary>
            /// V1
            /// </summary>
            private string _V1Text = string.Empty;
            public string V1Text
            {
                get { return _V1Text; }
                set { SetProperty(ref _V1Text, value); }
            }

            /// <summary>
            /// v2
            /// </summary>
            private bool _V2 = false;
            public bool V2
            {
                get { return _V2; }
                set { SetProperty(ref _V2, value); }
            }

            /// <summary>
            /// V2
            /// </summary>
            private string _V2Text = string.Empty;
            public string V2Text
            {
                get { return _V2Text; }
                set { SetProperty(ref _V2Text, value); }
            }

            /// <summary>
            /// v3
            /// </summary>
            private bool _V3 = false;
            public bool V3
            {
                get { return _V3; }
                set { SetProperty(ref _V3, value); }
            }

            /// <summary>
            /// V3
            /// </summary>
            private string _V3Text = string.Empty;
            public string V3Text
            {
                get { return _V3Text; }
                set { SetProperty(ref _V3Text, value); }
            }

            /// <summary>
            /// v4
            /// </summary>
            private bool _V4 = false;
            public bool V4
            {
                get { return _V4; }
                set { SetProperty(ref _V4, value); }
            }

            /// <summary>
            /// V4
            /// </summary>
            private string _V4Text = string.Empty;
            public string V4Text
            {
                get { return _V4Text; }
                set { SetProperty(ref _V4Text, value); }
            }

            /// <summary>
            /// v5
            /// </summary>
            private bool _V5 = false;
            public bool V5
            {
                get { return _V5; }
                set { SetProperty(ref _V5, value); }
            }

            /// <summary>
            /// V5
            /// </summary>
            private string _V5Text = string.Empty;
            public string V5Text
            {
                get { return _V5Text; }
                set { SetProperty(ref _V5Text, value); }
            }

            /// <summary>
            /// v6
            /// </summary>
            private bool _V6 = false;
            public bool V6
            {
                get { return _V6; }
                set { SetProperty(ref _V6, value); }
            }

            /// <summary>
            /// V6
            /// </summary>
            private string _V6Text = string.Empty;
            public string V6Text
            {
                get { return _V6Text; }
                set { SetProperty(ref _V6Text, value); }
            }

            /// <summary>
            /// iv
            /// </summary>
            private bool _IV = false;
            public bool IV
            {
                get { return _IV; }
                set { SetProperty(ref _IV, value); }
            }

            /// <summary>
            /// IV
            /// </summary>
            private string _IVText = string.Empty;
            public string IVText
            {
                get { return _IVText; }
                set { SetProperty(ref _IVText, value); }
            }

            /// <summary>
            /// vExtVent
            /// </summary>
            private string _VExtVentText = string.Empty;
            public string VExtVentText
            {
                get { return _VExtVentText; }
                set { SetProperty(ref _VExtVentText, value); }
            }

        }

        #endregion

        /// <summary>
        /// IsLiquidControl must be read before Start attaches the handler, because the very first
        /// live update already branches on it.
        /// </summary>
        public PressureReliefDialogViewModel()
        {
            ExitCommand = new RelayCommand(Exit);
            // Resets the progress on the local LiveData. That value is separate from the
            // ControlExecutinngProgress property that the result check reads.
            LiveData.ControlExecutinngProgress = 0;

            IsLiquidControl = ControllerAPI.IsLiquidControl;
            Start();
        }
        /// <summary>
        /// 接收实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        {
            // Only the unit and status are taken from each update. The circuit details and
            // progress are handled separately below.
            this.LiveData.UnitID = liveData.UnitID;
            this.LiveData.UnitText = liveData.UnitText;
            this.LiveData.ControlStatus = liveData.ControlStatus;
            // A null detail object on the chosen path leaves the previous values in place. The
            // other path's data is ignored even when it is present.
            if (IsLiquidControl)
            {
                if (liveData.LiquidCircuitInfo != null)
                {
                    ReceiveLiquidCircuitInfo(liveData.LiquidCircuitInfo);
                }
            }
            else
            {
                if (liveData.GasControlInfo != null)
                {
                    ReceiveGasCircuitInfo(liveData.GasControlInfo);
                }
            }

            // Progress is taken only while the status is Exhaust, and the check below also
            // requires Exhaust. Progress reported under any other status therefore never ends the
            // dialog.
            if (LiveData.ControlStatus == ControllerRunningStatus.Exhaust) ControlExecutinngProgress = liveData.ControlExecutinngProgress;
            // The >= 100 test catches both outcomes: exactly 100 is success, and a value such as
            // 101 is failure. Dispatcher.Invoke runs the block on the WPF UI thread and waits for
            // it to finish.
            if (LiveData.ControlStatus == ControllerRunningStatus.Exhaust && ControlExecutinngProgress >= 100)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var languages = LanguageHelper.LanguageResource;
                    var title = languages["LAN_SystemPressureRelief"];// 界面标题
                    string text = string.Empty;
                    // The two branches below cover every integer from 100 up, so both text and
                    // isSuccess are always set explicitly.
                    bool isSuccess = true;
                    // 成功
                    if (ControlExecutinngProgress == 100)
                    {
                        text = languages["LAN_DiagnoseSuccessTip"];
                        isSuccess = true;
                    }
                    // 失败
                    else if (ControlExecutinngProgress > 100)
                    {
                        text = languages["ErrorMessage_1001"];
                        isSuccess = false;
                    }
                    // Runs on both outcomes, so the controller is vented and the handler detached
                    // before the result is shown. Later live updates then no longer reach this
                    // method.
                    StopTest();
                    // StopTest clears TipText, so the result text has to be set after it. On
                    // failure the window stays open and shows the error text.
                    TipText = text;
                    if (isSuccess)
                    {
                        RaiseCloseRequest(true);
                    }


                });
            }
        }

        /// <summary>
        /// 液路细节数据
        /// </summary>
        /// <param name="info"></param>
        private void ReceiveLiquidCircuitInfo(LiquidCircuitInfo info)
        {
            // Copies the eight pressure and valve texts one to one. Each update overwrites all
            // eight.
            LiquidCircuitInfo.VinH = info.VinHText;
            LiquidCircuitInfo.VoutH = info.VoutHText;
            LiquidCircuitInfo.VinL = info.VinLText;
            LiquidCircuitInfo.VoutL = info.VoutLText;
            LiquidCircuitInfo.Pctl = info.PctlText;
            LiquidCircuitInfo.PMH = info.PMHText;
            LiquidCircuitInfo.PML = info.PMLText;
            LiquidCircuitInfo.Pin = info.PinText;

        }
        /// <summary>
        /// 气路细节数据
        /// </summary>
        /// <param name="info"></param>
        private void ReceiveGasCircuitInfo(GasControlInfo info)
        {
            // Copies only these four texts from GasControlInfo. Each gas update overwrites them.
            GasCircuitInfo.S1Text = info.S1Text;
            GasCircuitInfo.S2Text = info.S2Text;
            GasCircuitInfo.VInText = info.VInText;
            GasCircuitInfo.VOutText = info.VOutText;

        }

        /// <summary>
        /// 开始测量和控制
        /// </summary>
        private void Start()
        {
            // Exhaust is requested before the handler is attached, so this class receives updates
            // only after the request has been sent.
            ControllerAPI.SetExhaust();

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            var lang = LanguageHelper.LanguageResource;
            // The in-progress tip stays until StopTest clears it or the result text replaces it.
            TipText = lang["LAN_MaintenancePressureReliefDoingTip"];
        }

        /// <summary>
        /// 停止测量和控制
        /// </summary>
        private void StopTest(bool isBack = false)
        {
            // Called both from the result path and from Exit, so every way out of the dialog vents
            // the controller and stops updates.
            ControllerAPI.SetVent();
            TipText = string.Empty;
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            // Resets only the local LiveData progress. The ControlExecutinngProgress property
            // keeps its last value, for example 100 after success.
            LiveData.ControlExecutinngProgress = 0;

        }

        /// <summary>
        /// 退出
        /// </summary>
        private void Exit()
        {
            // StopTest runs before the close, so venting and detaching also happen when the user
            // leaves mid-exhaust. This path closes with false, while success closes with true.
            StopTest();
            RaiseCloseRequest(false);
        }

    }
}
