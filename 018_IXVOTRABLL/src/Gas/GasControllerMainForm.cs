/*
 * Shows a diagnostic window for a gas controller: a read-only grid of live board data, plus
 * buttons that switch modes, send a gauge setpoint or open test forms. Ticking the update box
 * flips IsUpdateData. The first time, a background task waits one second and then creates a static
 * timer that fires every 330 ms and marshals a grid refresh onto the UI thread. Later toggles
 * pause or resume that timer, and Dispose stops, disposes and clears it.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Diagnosis.Logs;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.Test;
using IXVOTRA.Common.Enum;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Gas
{
    public partial class GasControllerMainForm : Form
    {
        /// <summary>
        /// Assigned on the first enable and never reset, so the delayed timer setup is started at
        /// most once per form instance.
        /// </summary>
        private Task _InitializingTask = null;
        private int condition = 0;

        /// <summary>
        /// Static, so all instances of the form share one timer; disposing any instance stops and
        /// clears it for the others.
        /// </summary>
        private static System.Threading.Timer _UpdatingTimer;
        private static bool s_IsControllerPowerOn;

        private DiagnosisLogger diagLogger = null;
        private System.Threading.Timer loggerTimer = null;
        public GasController GasController { get; private set; }
        public bool IsUpdateData { get; private set; }// 是否更新数据
        /// <summary>
        /// InitializeGridView must run after InitializeComponent because dgvData is created there.
        /// </summary>
        public GasControllerMainForm(GasController controller)
        {
            GasController = controller;
            InitializeComponent();
            InitializeGridView();
            IsUpdateData = false;
            lblVersions.Text = $"{GasController.FirmwareVersion}, {GasController.HardwareVersion}";
        }

        /// <summary>
        /// The flag is toggled instead of reading Checked and then written back; setting Checked to
        /// its current value raises no further CheckedChanged, so box and flag stay in step as long
        /// as both start unchecked.
        /// </summary>
        private void chbUpdate_CheckedChanged(object sender, EventArgs e)
        {
            IsUpdateData = !IsUpdateData;
            chbUpdate.Checked = IsUpdateData;
            if (IsUpdateData)
            {
                if (_InitializingTask == null)
                {
                    _InitializingTask = new Task(InitializeProc);
                    _InitializingTask.Start();
                }
                // On the first enable this is still null, because InitializeProc creates the timer
                // only after its one-second delay; later enables resume it with a 1000 ms due time
                // and a 330 ms period.
                if (_UpdatingTimer != null) _UpdatingTimer.Change(1000, 330);
            }
            else
            {
                // -1 for due time and period is Timeout.Infinite, which pauses the timer without
                // disposing it.
                if (_UpdatingTimer != null) _UpdatingTimer.Change(-1, -1);
            }
        }

        /// <summary>
        /// The timer is stopped before the grid is disposed; a callback already running is covered
        /// by the IsDisposed check and the ObjectDisposedException catch in UpdatingTask.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _UpdatingTimer?.Change(-1, -1);
            _UpdatingTimer?.Dispose();
            _UpdatingTimer = null;

            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Functions ...        
        private void InitializeGridView()
        {
            dgvData.RowStateChanged += new DataGridViewRowStateChangedEventHandler(DgvData_RowStateChanged);
            dgvData.DataSource = GasControlDataTable.NewDataTable();

            dgvData.BackgroundColor = Color.White;
            dgvData.ShowCellToolTips = true;
            dgvData.ScrollBars = ScrollBars.Both;

            foreach (DataGridViewColumn column in dgvData.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
            var style = new DataGridViewCellStyle()
            {
                Font = new Font("Arial Unicode", 14, FontStyle.Bold),
                Alignment = DataGridViewContentAlignment.MiddleCenter
            };
            dgvData.ColumnHeadersDefaultCellStyle = style;
            dgvData.ColumnHeadersHeight = 40;

            // Fixed widths are applied only when the table has at least three columns, so a
            // narrower table does not throw on indexing.
            if (dgvData.Columns.Count >= 3)
            {
                dgvData.Columns[0].Width = 150;
                dgvData.Columns[1].Width = 150;
                dgvData.Columns[2].Width = 180;
            }

            dgvData.AlternatingRowsDefaultCellStyle.BackColor = Color.LightGray;
            dgvData.DefaultCellStyle.Font = new Font("Arial Unicode", 12, FontStyle.Bold);
            dgvData.RowTemplate.Height = 30;
        }

        /// <summary>
        /// Numbers each row header from 1, so index 0 shows "1".
        /// </summary>
        private void DgvData_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            e.Row.HeaderCell.Value = string.Format("{0}", e.Row.Index + 1);
        }

        private void InitializeProc()
        {
            // Blocks a thread-pool thread for one second; with the timer's own 1000 ms due time,
            // the first refresh comes about two seconds after the box is first ticked.
            Task.Delay(1000).Wait(); // 等待第1次读取数据, 保证数据已经读取了

            if (_UpdatingTimer == null)
            {
                _UpdatingTimer = new System.Threading.Timer(UpdatingTask, null, 1000, 330);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; Invoke blocks until the UI thread finishes the refresh,
        /// and an ObjectDisposedException from a form closed in between is swallowed; once the grid
        /// is disposed the timer is paused.
        /// </summary>
        private void UpdatingTask(object state)
        {
            if (!dgvData.IsDisposed)
            {
                if (dgvData.InvokeRequired)
                {
                    try
                    {
                        dgvData.Invoke(UpdatingData);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
                else
                {
                    UpdatingData();
                }
            }
            else
            {
                _UpdatingTimer?.Change(-1, -1);
            }
        }

        private void UpdatingData()
        {
            // Rows are updated in place in the bound table, so the grid keeps its binding and row
            // headers.
            if (!(dgvData.DataSource is System.Data.DataTable dt)) return;

            GasControlDataTable.UpdateDataRows(dt, GasControlBoard.Instance.Livedata);
        }
        #endregion

        #region View handlers ...      
        private void btnDebug_Click(object sender, EventArgs e)
        {
            int digits = 0;
            PressureModule posSuppPM = GasControlBoard.Instance.PositiveSupplyPM;

            var v = Unit.Convert(posSuppPM.Channel.Range.URV * 0.001, posSuppPM.Channel.PUnit, GasController.PressureUnit);
            if (double.IsNaN(v)) digits = 0;
            // Counts digits in the integer part of the converted value, e.g. v = 700 gives log10 ≈
            // 2.85, truncated to 2, plus 1 = 3.
            digits = (int)Math.Log(Math.Abs(v), 10) + 1;
            // If the controller's Digits is smaller than that count, no decimals are used.
            if (GasController.Digits - digits < 0) digits = 0;

            var PSuply = PressureUnit.ConvertFromKPa(GasControlBoard.Instance.Livedata.PSupply_kPa, GasController.PressureUnit);

            var sTest = XConvert.ToString(PSuply, digits, true);

            GasController.GasBoard.ControlCommands.GetLoaderFirmwareVersion(out XVersion ver);
        }

        private void timer_Tick(object state)
        {
            diagLogger?.Log(new DiagnosisLogItem(DateTime.Now, 202, TriggerType.None, "Error mesage...", "The Causes is ...", "The Solution is...", null, false));
        }

        private void btnVent_Click(object sender, EventArgs e)
        {
            GasController.SetVent();
        }

        private void btnMeasure_Click(object sender, EventArgs e)
        {
            GasController.SetMeasure(); 
        }

        private void btnControl_Click(object sender, EventArgs e)
        {
            GasController.SetControl();
        }

        private void btnTarget_Click(object sender, EventArgs e)
        {
            // Parsed with the current culture; text that does not parse leaves the controller and
            // the button label unchanged.
            if (double.TryParse(txtTarget.Text.Trim(), out double v))
            {
                // The value is always sent as gauge kPa, whatever the controller's PressureUnit
                // is.
                GasController.SetControl(PressureType.Gauge, v, PressureUnit.kPa);
                btnTarget.Text = $"Target: {v}";
            }
        }

        private void btnAutoStepTest_Click(object sender, EventArgs e)
        {
            // Modal; the using block disposes the form once the dialog closes.
            using (AutoStepTestForm form = new AutoStepTestForm(GasController))
            {
                form.ShowDialog();
            }
        }

        private void btnSensorZeroPointDetection_150_Click(object sender, EventArgs e)
        {
            GasControlBoard.Commands.SetDeadBandAdjust(true);
        }

        private void btnExternalInterfaces_Click(object sender, EventArgs e)
        {
            using (ExtendInterfaceTestForm form = new ExtendInterfaceTestForm(GasController))
            {
                // The external interface service is suspended while the modal test form is open
                // and resumed after it closes.
                ExtendInterfaceService.Instance.Suspend();

                form.ShowDialog();

                ExtendInterfaceService.Instance.Resume();
            }
        }

        private void btnFan_Click(object sender, EventArgs e)
        {

        }

        private void btnElectrical_Click(object sender, EventArgs e)
        {
            // Shown non-modally, so the form disposes itself when closed.
            ELectricalCalibrationForm f = new ELectricalCalibrationForm();
            f.Show();
        }
        #endregion
    }
}
