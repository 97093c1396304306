/*
 * Shows the live state of the gas circuit and lets the user drive its valves, pump, inlet and
 * outlet outputs, set point and operating mode. The constructor subscribes to
 * ControllerAPI.LiveDataReceived and takes one snapshot to pick the communication category. It
 * also reads the firmware build information once. Each later live event is moved onto the UI
 * thread and copied into the LiveData and GasCircuitInfo objects the view binds to. Button
 * handlers send commands through ControllerAPI and show a localized dialog on failure; they never
 * change the displayed state themselves, so the screen only changes when the next live event
 * reports the new state.
 */
using Framework;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Configuration;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.Views
{
    public partial class GasCircuitInfoWindow : RangeWindowBase
    {

        /// <summary>
        /// Live values bound by the view; ReceiveLiveData writes into the fields of this object in
        /// place instead of assigning a new LiveData.
        /// </summary>
        public static readonly DependencyProperty LiveDataProperty = DependencyProperty.Register(nameof(LiveData), typeof(LiveData), typeof(FluidCircuitInfoWindow), new PropertyMetadata(new LiveData()));
        /// <summary>
        /// The default GasCircuitInfo is created once, when the property is registered. The
        /// constructor and ReceiveGasCircuitInfo only set its properties and never assign a new
        /// instance, so every update lands on the object returned by this getter.
        /// </summary>
        public static readonly DependencyProperty GasCircuitInfoProperty = DependencyProperty.Register(nameof(GasCircuitInfo), typeof(GasCircuitInfo), typeof(GasCircuitInfoWindow), new PropertyMetadata(new GasCircuitInfo()));
        /// <summary>
        /// Starts as RS232; the constructor always overwrites it from the first live-data snapshot.
        /// </summary>
        public static readonly DependencyProperty ControlBoardCategoryProperty = DependencyProperty.Register(nameof(ControlBoardCategory), typeof(ControlBoardCategory), typeof(GasCircuitInfoWindow), new PropertyMetadata(ControlBoardCategory.RS232));

        public LiveData LiveData
        {
            get => (LiveData)GetValue(LiveDataProperty);
            set => SetValue(LiveDataProperty, value);
        }

        public GasCircuitInfo GasCircuitInfo
        {
            get => (GasCircuitInfo)GetValue(GasCircuitInfoProperty);
            set => SetValue(GasCircuitInfoProperty, value);
        }

        public ControlBoardCategory ControlBoardCategory
        {
            get => (ControlBoardCategory)GetValue(ControlBoardCategoryProperty);
            set => SetValue(ControlBoardCategoryProperty, value);
        }

        /// <summary>
        /// Subscribes to live updates before reading the initial snapshot, so no update is missed
        /// in between. The subscription is removed when the window closes, whichever way it is
        /// closed.
        /// </summary>
        public GasCircuitInfoWindow()
        {
            InitializeComponent();

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            Closed += (sender, args) => ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();
            // Only pump-assembly support is taken from the snapshot; every other displayed value
            // stays at its default until the first LiveDataReceived event arrives.
            GasCircuitInfo.IsPumpAssemblySupport = liveData.IsPumpAssemblySupport;
            //优先使用压力调节器所在通讯类型
            if (liveData.HasElecPressureRugulator)
            {
                // With an electronic pressure regulator present, whatever category the controller
                // reports is shown unchanged.
                ControlBoardCategory = liveData.ControlBoardCategory;
            }
            else
            {
                // Without a regulator only the two CAN categories are kept; for example, any other
                // reported category falls through to RS232.
                if (liveData.ControlBoardCategory == ControlBoardCategory.CAN_ATM || liveData.ControlBoardCategory == ControlBoardCategory.CAN_IXVOTRA)
                {
                    ControlBoardCategory = liveData.ControlBoardCategory;
                }
                else
                {
                    ControlBoardCategory = ControlBoardCategory.RS232;
                }
            }
            //软硬件版本编译时间校验
            NngFirmwareBuildInfo buildInfo = SystemAPI.GetFirmwareBuildInfo();
            // Build time and CRC text are shown exactly as the firmware reports them, with no
            // comparison made here.
            tbBuidTime.Text = buildInfo.FirmwareBuildTime;
            tbCheckCode.Text = buildInfo.FirmwareCrcCheckCode;
        }

        /// <summary>
        /// Handler for every live-data event, including those that arrive while a keypad or message
        /// dialog opened from this window is still showing.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // Invoke runs the updates on the window's dispatcher thread and blocks the caller
            // until they finish, because dependency objects may only be touched from that thread.
            Dispatcher.Invoke(() =>
            {
                // double.Parse converts the set-point text with the current culture and throws if
                // the text is not a number.
                LiveData.SetPoint = double.Parse(liveData.TargetValueText);
                LiveData.UnitID = liveData.UnitID;
                LiveData.UnitText = liveData.UnitText;
                LiveData.ControlStatus = liveData.ControlStatus;

                GasCircuitInfo.BaroText = liveData.ATMPM_PValueText;
                GasCircuitInfo.BaroUnit = liveData.ATMPM_UnitText;

                // The valve section is optional in an event; when it is absent, GasCircuitInfo
                // keeps the values from the last event that carried it.
                if (liveData.GasControlInfo != null)
                {
                    ReceiveGasCircuitInfo(liveData);
                }
            });
        }

        /// <summary>
        /// Copies one GasControlInfo into the bound GasCircuitInfo. Each valve gets both its bool
        /// and an "on"/"off" label, and the toggle handlers invert that bool.
        /// </summary>
        private void ReceiveGasCircuitInfo(IXVOTRA.NngClient.Model.LiveData livedata)
        {
            GasControlInfo gasInfo = livedata.GasControlInfo;

            GasCircuitInfo.V1 = gasInfo.V1;
            // The bool drives the toggle sent by btnV1_Click, and the text is only for display; V2
            // to IV below follow the same pairing.
            GasCircuitInfo.V1Text = gasInfo.V1 ? "on" : "off";

            GasCircuitInfo.V2 = gasInfo.V2;
            GasCircuitInfo.V2Text = gasInfo.V2 ? "on" : "off";

            GasCircuitInfo.V3 = gasInfo.V3;
            GasCircuitInfo.V3Text = gasInfo.V3 ? "on" : "off";

            GasCircuitInfo.V4 = gasInfo.V4;
            GasCircuitInfo.V4Text = gasInfo.V4 ? "on" : "off";

            GasCircuitInfo.V5 = gasInfo.V5;
            GasCircuitInfo.V5Text = gasInfo.V5 ? "on" : "off";

            GasCircuitInfo.V6 = gasInfo.V6;
            GasCircuitInfo.V6Text = gasInfo.V6 ? "on" : "off";

            GasCircuitInfo.VVent = gasInfo.VVent;
            GasCircuitInfo.VVentText = gasInfo.VVent ? "on" : "off";

            GasCircuitInfo.IV = gasInfo.IV;
            GasCircuitInfo.IVText = gasInfo.IV ? "on" : "off";

            // Pump, inlet and outlet arrive as text; that text is the starting value in the
            // matching keypad dialog.
            GasCircuitInfo.PumpText = gasInfo.PumpText;

            GasCircuitInfo.VInText = gasInfo.VInText;
            GasCircuitInfo.VOutText = gasInfo.VOutText;

            GasCircuitInfo.S1Text = gasInfo.S1Text;
            GasCircuitInfo.S2Text = gasInfo.S2Text;

            GasCircuitInfo.PMHText = gasInfo.PMHText;
            // The pressure values come from GasControlInfo, but their unit labels come from the
            // enclosing LiveData.
            GasCircuitInfo.PMHUnitText = livedata.IPMH_UnitText;
            GasCircuitInfo.PMLText = gasInfo.PMLText;
            GasCircuitInfo.PMLUnitText = livedata.IPML_UnitText;
        }

        /// <summary>
        /// WPF allows DialogResult to be set only on a window opened with ShowDialog; otherwise it
        /// throws InvalidOperationException.
        /// </summary>
        private void CloseWindow(bool result)
        {
            DialogResult = result;
            Close();
        }

        private void btnV2_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            // Sends the inverse of the last reported V2 state; for example, if the last event said
            // V2 is on, this requests off. V2 is not changed locally, so the button shows the new
            // state only after a later event confirms it.
            bool val = ControllerAPI.SetGasControlOutput_V2(!GasCircuitInfo.V2);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnPump_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            string unitString = "";
            // The keypad limits input to the range 0 to 1 with no unit, and starts from the last
            // reported pump text.
            DigitalKeyboard dk = new DigitalKeyboard("Pump", new MaterialDesignThemesBase.ValueRangeType(0, 1, unitString), GasCircuitInfo.PumpText);
            bool? result = dk.ShowDialog();
            // Only a true dialog result sends a value; cancelling leaves the output untouched.
            if (result.Value)
            {
                // The keypad's text is parsed with float.Parse before it is sent to the
                // controller.
                bool val = ControllerAPI.SetGasControlOutput_Pump(float.Parse(dk.ReturnValue));

                if (!val)
                {
                    List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                    InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                    dialog.ShowDialog();
                }
            }
        }

        private void btnV1_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            bool val = ControllerAPI.SetGasControlOutput_V1(!GasCircuitInfo.V1);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnIV_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            bool val = ControllerAPI.SetGasControlOutput_IV(!GasCircuitInfo.IV);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnVVent_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            bool val = ControllerAPI.SetGasControlOutput_Vent(!GasCircuitInfo.VVent);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnV3_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            bool val = ControllerAPI.SetGasControlOutput_V3(!GasCircuitInfo.V3);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnVIn_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            string unitString = "";
            // Same keypad flow as the pump: range 0 to 1, starting from the last reported inlet
            // text.
            DigitalKeyboard dk = new DigitalKeyboard("VIn", new MaterialDesignThemesBase.ValueRangeType(0, 1, unitString), GasCircuitInfo.VInText);
            bool? result = dk.ShowDialog();
            if (result.Value)
            {
                bool val = ControllerAPI.SetGasControlOutput_VIn(float.Parse(dk.ReturnValue));

                if (!val)
                {
                    List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                    InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                    dialog.ShowDialog();
                }
            }
        }

        private void btnVOut_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            string unitString = "";
            // Same keypad flow for the outlet output, starting from the last reported outlet text.
            DigitalKeyboard dk = new DigitalKeyboard("VOut", new MaterialDesignThemesBase.ValueRangeType(0, 1, unitString), GasCircuitInfo.VOutText);
            bool? result = dk.ShowDialog();
            if (result.Value)
            {
                bool val = ControllerAPI.SetGasControlOutput_VOut(float.Parse(dk.ReturnValue));

                if (!val)
                {
                    List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                    InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                    dialog.ShowDialog();
                }
            }
        }

        private void btnV4_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            bool val = ControllerAPI.SetGasControlOutput_V4(!GasCircuitInfo.V4);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }
        private void btnV5_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            // V5 is switched through the safety gas-control call, unlike the other valves, and is
            // still toggled from its last reported state.
            bool val = ControllerAPI.SetSafetyGasControlOutPut_V5(!GasCircuitInfo.V5);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnV6_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            bool val = ControllerAPI.SetGasControlOutput_V6(!GasCircuitInfo.V6);

            if (!val)
            {
                List<string> listDescription = new List<string>() { lang["LAN_Setting"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Setting"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnGoBack_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Unsubscribing before closing stops further updates at once; the Closed handler
            // repeats the removal afterwards.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            CloseWindow(false);
        }

        private void btnSetPoint_Click(object sender, RoutedEventArgs e)
        {
            LanguageResource lang = LanguageHelper.LanguageResource;

            // Target info is fetched fresh on each click, so the keypad's limits, unit and
            // starting text match the controller at that moment.
            NngTargetInfo targetInfo = ControllerAPI.GetTargetInfo();

            string unitString = " " + targetInfo.UnitText;
            // Lrv and Urv bound the keypad, and the unit is shown after the value with a leading
            // space.
            DigitalKeyboard dk = new DigitalKeyboard(lang["LAN_SetPoint"], new MaterialDesignThemesBase.ValueRangeType(targetInfo.Lrv, targetInfo.Urv, unitString), targetInfo.TargetValueText);
            bool? result = dk.ShowDialog();
            if (result.Value)
            {
                // The unit id and PType from the same fetch are sent back unchanged, so only the
                // value is altered.
                NngResultModel resultModel = ControllerAPI.SetTarget(double.Parse(dk.ReturnValue), targetInfo.UnitId, targetInfo.PType, false);

                if (!resultModel.IsSuccess)
                {
                    // A failed result's code is turned into a readable message, whereas the valve
                    // toggles only report a generic failure.
                    ErrorInfoDialog ErrorInfoDialog = new ErrorInfoDialog(lang["LAN_SetPoint"], NngMutualInfoHelper.GetSystemErrorMessage(resultModel.Code));
                    ErrorInfoDialog.ShowDialog();
                }
            }
        }

        private void btnEvacuate_Click(object sender, RoutedEventArgs e)
        {
            // The evacuate button issues the controller's vent command; its bool result selects
            // whether the failure dialog appears.
            bool isSucceed = ControllerAPI.SetVent();
            if (!isSucceed)
            {
                LanguageResource lang = LanguageHelper.LanguageResource;
                List<string> listDescription = new List<string>() { lang["LAN_Evacuate"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Evacuate"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnMeasure_Click(object sender, RoutedEventArgs e)
        {
            bool isSucceed = ControllerAPI.SetMeasure();
            if (!isSucceed)
            {
                LanguageResource lang = LanguageHelper.LanguageResource;
                List<string> listDescription = new List<string>() { lang["LAN_Measure"], lang["LAN_Failed"] };
                InformationDialog dialog = new InformationDialog(lang["LAN_Measure"], CombineMultiLanguage(listDescription), false);
                dialog.ShowDialog();
            }
        }

        private void btnControl_Click(object sender, RoutedEventArgs e)
        {
            // Control mode returns a result model, so a failure can show the specific system error
            // instead of a generic message.
            NngResultModel resultModel = ControllerAPI.SetControl();
            if (!resultModel.IsSuccess)
            {
                LanguageResource lang = LanguageHelper.LanguageResource;
                ErrorInfoDialog ErrorInfoDialog = new ErrorInfoDialog(lang["LAN_Control"], NngMutualInfoHelper.GetSystemErrorMessage(resultModel.Code));
                ErrorInfoDialog.ShowDialog();
            }
        }
    }
}
