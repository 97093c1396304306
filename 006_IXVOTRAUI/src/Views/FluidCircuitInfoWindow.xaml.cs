/*
 * A WPF window that shows live liquid-circuit readings from the controller and lets the user send
 * new output values and mode commands. The constructor puts the controller into liquid-circuit
 * info mode, subscribes to LiveDataReceived and shows the firmware build time and CRC check code.
 * Each live-data event is moved onto the UI thread and copied field by field into the LiveData and
 * LiquidCircuitInfo dependency properties. Most buttons open a DigitalKeyboard prefilled with the
 * current value, parse the entered text and call a ControllerAPI setter, showing a localized
 * dialog when it fails. Going back leaves the mode, unsubscribes and closes the window with a
 * false result.
 */
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// FluidCircuitInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FluidCircuitInfoWindow : RangeWindowBase
    {
        /// <summary>
        /// The default LiveData instance is created once, when the property is registered;
        /// ReceiveLiveData changes that object's members in place and never assigns a new one.
        /// </summary>
        public static readonly DependencyProperty LiveDataProperty = DependencyProperty.Register(nameof(LiveData), typeof(LiveData), typeof(FluidCircuitInfoWindow), new PropertyMetadata(new LiveData()));
        public LiveData LiveData { get => (LiveData)GetValue(LiveDataProperty); set => SetValue(LiveDataProperty, value); }

        /// <summary>
        /// Like LiveData, this default instance is built once at registration and then updated
        /// member by member by ReceiveLiquidCircuitInfo.
        /// </summary>
        public static readonly DependencyProperty LiquidCircuitInfoProperty = DependencyProperty.Register(nameof(LiquidCircuitInfo), typeof(LiquidCircuitInfo), typeof(FluidCircuitInfoWindow), new PropertyMetadata(new LiquidCircuitInfo()));
        public LiquidCircuitInfo LiquidCircuitInfo { get => (LiquidCircuitInfo)GetValue(LiquidCircuitInfoProperty); set => SetValue(LiquidCircuitInfoProperty, value); }

        /// <summary>
        /// InitializeComponent must run first so that tbBuidTime and tbCheckCode exist before the
        /// firmware info is written into them.
        /// </summary>
        public FluidCircuitInfoWindow()
        {
            InitializeComponent();

            // A failed entry is only logged; the window still subscribes and opens, so it may show
            // stale or no liquid-circuit data.
            var entryInfo = ControllerAPI.EntryLiquidCircuitInfo();
            if (!entryInfo)
            {
                ProgramLogHelper.Warn($"ControllerAPI.EntryLiquidCircuitInfo Error", "UI");
            }

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            // The handler is removed when the window closes by any route, not only through
            // btnGoBack_Click, which removes it as well.
            Closed += (sender, args) => ControllerAPI.LiveDataReceived -= ReceiveLiveData;

            var firmwareBuildInfo = SystemAPI.GetFirmwareBuildInfo();
            tbBuidTime.Text = firmwareBuildInfo.FirmwareBuildTime;
            tbCheckCode.Text = firmwareBuildInfo.FirmwareCrcCheckCode;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update on the window's UI thread and blocks the thread that
        /// raised the event until the copy is finished.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            this.Dispatcher.Invoke(() =>
            {
                // double.Parse uses the current culture, so the same text can read differently on
                // another culture; text that is not a number throws inside the dispatcher call.
                LiveData.SetPoint = double.Parse(liveData.TargetValueText);
                LiveData.UnitID = liveData.UnitID;
                LiveData.UnitText = liveData.UnitText;
                LiveData.ControlStatus = liveData.ControlStatus;
                // The liquid-circuit block is optional; when it is null the previously shown
                // circuit values stay unchanged.
                if (liveData.LiquidCircuitInfo != null)
                {
                    ReceiveLiquidCircuitInfo(liveData);
                }
            });
        }

        /// <summary>
        /// Copies the display texts from the received circuit block, plus a few values from the
        /// surrounding LiveData, into the bound LiquidCircuitInfo object.
        /// </summary>
        private void ReceiveLiquidCircuitInfo(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            var liquidCircuitInfo = liveData.LiquidCircuitInfo;
            LiquidCircuitInfo.PistonOut = liquidCircuitInfo.PistonOutText;
            LiquidCircuitInfo.PistonPos = liquidCircuitInfo.PistonPosText;
            LiquidCircuitInfo.PistonRpm = liquidCircuitInfo.PistonRpm;
            LiquidCircuitInfo.PumpOut = liquidCircuitInfo.PumpOutText;
            LiquidCircuitInfo.PumpRpm = liquidCircuitInfo.PumpRpm;
            LiquidCircuitInfo.PumpCurrent = liquidCircuitInfo.PumpCurrentText;
            // Viso is kept both as the raw flag, which btnViso_Click negates, and as the
            // "on"/"off" text.
            LiquidCircuitInfo.Viso = liquidCircuitInfo.Viso;
            LiquidCircuitInfo.VisoText = liquidCircuitInfo.Viso ? "on" : "off";
            LiquidCircuitInfo.VinH = liquidCircuitInfo.VinHText;
            LiquidCircuitInfo.VoutH = liquidCircuitInfo.VoutHText;
            LiquidCircuitInfo.VinL = liquidCircuitInfo.VinLText;
            LiquidCircuitInfo.VoutL = liquidCircuitInfo.VoutLText;
            LiquidCircuitInfo.Pctl = liquidCircuitInfo.PctlText;
            LiquidCircuitInfo.PMH = liquidCircuitInfo.PMHText;
            LiquidCircuitInfo.PMHUnitText = liveData.IPMH_UnitText;
            LiquidCircuitInfo.PML = liquidCircuitInfo.PMLText;
            LiquidCircuitInfo.PMLUnitText = liveData.IPMH_UnitText;
            LiquidCircuitInfo.Pin = liquidCircuitInfo.PinText;
            // Value and unit are joined with one space, e.g. "12.5" and "kPa" give "12.5 kPa".
            LiquidCircuitInfo.Ext = $"{liveData.ExtPM_PValueText} {liveData.ExtPM_UnitText}";
            // DRV1 and DRV2 hold strings in the same LAN_ form as the keys this window looks up in
            // LanguageResource, not translated text.
            LiquidCircuitInfo.DRV1 = liveData.ExtendInterfaceStatus.DRV1 ? "LAN_On" : "LAN_Off";
            LiquidCircuitInfo.DRV2 = liveData.ExtendInterfaceStatus.DRV2 ? "LAN_On" : "LAN_Off";
            LiquidCircuitInfo.ControlExecutinngProgress = liveData.ControlExecutinngProgress.ToString();
        }

        /// <summary>
        /// Setting DialogResult is only allowed on a window opened with ShowDialog; WPF throws
        /// otherwise.
        /// </summary>
        private void CloseWindow(bool result)
        {
            DialogResult = result;
            Close();
        }

        /// <summary>
        /// Opens a keyboard limited to 0 through 1 with no suffix and the current PistonOut text,
        /// then sends the parsed value; a cancelled keyboard sends nothing.
        /// </summary>
        private void btnPiston_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var suffix = "";
            var dialog = new DigitalKeyboard("PistonOut",
                new ValueRangeType(0, 1, suffix, true),
                LiquidCircuitInfo.PistonOut);
            if (dialog.ShowDialog().Value)
            {
                // float.Parse depends on the current culture, just as the double.Parse in
                // ReceiveLiveData does.
                var result = ControllerAPI.SetLiquidCircuitPistonOut(float.Parse(dialog.ReturnValue));
                if (!result)
                {
                    // The message joins the translated "Setting" and "Failed" strings through the
                    // base window's CombineMultiLanguage.
                    var messageBox = new InformationDialog(resouce["LAN_Setting"],
                        base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                    messageBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Same flow as the piston button, with the 0 to 1 range, for the pump output.
        /// </summary>
        private void btnPump_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var suffix = "";
            var dialog = new DigitalKeyboard("PumpOut",
                new ValueRangeType(0, 1, suffix, true),
                LiquidCircuitInfo.PumpOut);
            if (dialog.ShowDialog().Value)
            {
                var result = ControllerAPI.SetLiquidCircuitPumpOut(float.Parse(dialog.ReturnValue));
                if (!result)
                {
                    var messageBox = new InformationDialog(resouce["LAN_Setting"],
                        base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                    messageBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Sends the opposite of the last received Viso flag and changes nothing locally; the shown
        /// state only flips when the next live data reports it.
        /// </summary>
        private void btnViso_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var result = ControllerAPI.SetLiquidCircuitViso(!LiquidCircuitInfo.Viso);
            if (!result)
            {
                var messageBox = new InformationDialog(resouce["LAN_Setting"],
                    base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                messageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Same keyboard and send flow for VinH, limited to 0 through 1.
        /// </summary>
        private void btnVinH_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var suffix = "";
            var dialog = new DigitalKeyboard("VinH",
                new ValueRangeType(0, 1, suffix, true),
                LiquidCircuitInfo.VinH);
            if (dialog.ShowDialog().Value)
            {
                var result = ControllerAPI.SetLiquidCircuitVInH(float.Parse(dialog.ReturnValue));
                if (!result)
                {
                    var messageBox = new InformationDialog(resouce["LAN_Setting"],
                        base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                    messageBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Same keyboard and send flow for VoutH, limited to 0 through 1.
        /// </summary>
        private void btnVoutH_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var suffix = "";
            var dialog = new DigitalKeyboard("VoutH",
                new ValueRangeType(0, 1, suffix, true),
                LiquidCircuitInfo.VoutH);
            if (dialog.ShowDialog().Value)
            {
                var result = ControllerAPI.SetLiquidCircuitVOutH(float.Parse(dialog.ReturnValue));
                if (!result)
                {
                    var messageBox = new InformationDialog(resouce["LAN_Setting"],
                        base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                    messageBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Same keyboard and send flow for VinL, limited to 0 through 1.
        /// </summary>
        private void btnVinL_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var suffix = "";
            var dialog = new DigitalKeyboard("VinL",
                new ValueRangeType(0, 1, suffix, true),
                LiquidCircuitInfo.VinL);
            if (dialog.ShowDialog().Value)
            {
                var result = ControllerAPI.SetLiquidCircuitVInL(float.Parse(dialog.ReturnValue));
                if (!result)
                {
                    var messageBox = new InformationDialog(resouce["LAN_Setting"],
                        base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                    messageBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Same keyboard and send flow for VoutL, limited to 0 through 1.
        /// </summary>
        private void btnVoutL_Click(object sender, RoutedEventArgs e)
        {
            var resouce = LanguageHelper.LanguageResource;
            var suffix = "";
            var dialog = new DigitalKeyboard("VoutL",
                new ValueRangeType(0, 1, suffix, true),
                LiquidCircuitInfo.VoutL);
            if (dialog.ShowDialog().Value)
            {
                var result = ControllerAPI.SetLiquidCircuitVOutL(float.Parse(dialog.ReturnValue));
                if (!result)
                {
                    var messageBox = new InformationDialog(resouce["LAN_Setting"],
                        base.CombineMultiLanguage(new List<string>() { resouce["LAN_Setting"], resouce["LAN_Failed"] }));
                    messageBox.ShowDialog();
                }
            }
        }

        private void btnGoBack_Click(object sender, MouseButtonEventArgs e)
        {
            // The controller leaves info mode before the window closes; a failure is only logged
            // and the window closes anyway.
            var exitInfo = ControllerAPI.ExitLiquidCircuitInfo();
            if (!exitInfo)
            {
                ProgramLogHelper.Warn($"ControllerAPI.ExitLiquidCircuitInfo Error", "UI");
            }
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            CloseWindow(false);
        }

        private void btnSetPoint_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the circuit buttons, the range and unit come from the controller's current
            // target info instead of a fixed 0 to 1.
            var resouce = LanguageHelper.LanguageResource;
            var sensorInput = ControllerAPI.GetTargetInfo();
            // The unit gets a leading space for display, e.g. "bar" becomes " bar".
            var suffix = " " + sensorInput.UnitText;
            var dialog = new DigitalKeyboard(resouce["LAN_SetPoint"],
            new ValueRangeType(sensorInput.Lrv, sensorInput.Urv, suffix, true),
            sensorInput.TargetValueText);
            if (dialog.ShowDialog().Value)
            {
                // The unit id and pressure type from the same target info are sent back, so only
                // the numeric value changes.
                var result = ControllerAPI.SetTarget(double.Parse(dialog.ReturnValue), sensorInput.UnitId, sensorInput.PType);
                if (!result.IsSuccess)
                {
                    // SetTarget returns a result with a code, so the failure text comes from that
                    // code rather than a generic "Failed".
                    var messageBox = new ErrorInfoDialog(resouce["LAN_SetPoint"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code));
                    messageBox.ShowDialog();
                }
            }
        }

        private void btnEvacuate_Click(object sender, RoutedEventArgs e)
        {
            // SetVent returns a plain success flag, so only the generic "Evacuate" and "Failed"
            // message can be shown.
            var result = ControllerAPI.SetVent();
            if (!result)
            {
                var resouce = LanguageHelper.LanguageResource;
                var messageBox = new InformationDialog(resouce["LAN_Evacuate"],
                    base.CombineMultiLanguage(new List<string>() { resouce["LAN_Evacuate"], resouce["LAN_Failed"] }));
                messageBox.ShowDialog();
            }
        }

        private void btnMeasure_Click(object sender, RoutedEventArgs e)
        {
            // SetMeasure also returns a plain flag and is reported with the generic "Measure" and
            // "Failed" message.
            var result = ControllerAPI.SetMeasure();
            if (!result)
            {
                var resouce = LanguageHelper.LanguageResource;
                var messageBox = new InformationDialog(resouce["LAN_Measure"],
                    base.CombineMultiLanguage(new List<string>() { resouce["LAN_Measure"], resouce["LAN_Failed"] }));
                messageBox.ShowDialog();
            }
        }

        private void btnControl_Click(object sender, RoutedEventArgs e)
        {
            // SetControl returns a result with a code, so, as with the setpoint, the error text
            // comes from that code.
            var result = ControllerAPI.SetControl();
            if (!result.IsSuccess)
            {
                var resouce = LanguageHelper.LanguageResource;
                var messageBox = new ErrorInfoDialog(resouce["LAN_Control"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code));
                messageBox.ShowDialog();
            }
        }
    }
}
