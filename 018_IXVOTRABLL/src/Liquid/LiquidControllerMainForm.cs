/*
 * Shows a debug window for the liquid controller: a grid of live board values, buttons that send
 * vent, measure and control commands, and launchers for test dialogs. Ticking the update checkbox
 * starts a background task that creates a static thread-pool timer. Each timer tick moves onto the
 * UI thread and copies LiquidControlBoard's live data into the grid's table through
 * LiquidControlDataTable. Unticking pauses the timer, and Dispose stops, disposes and clears it.
 */
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.Liquid;
using IXVOTRA.BLL.Test;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Obdalio.Core;

namespace IXVOTRA.BLL.Liquid;
public class LiquidControllerMainForm : Form
{
    #region Fields

    /// <summary>
    /// 更新数据的任务线程
    /// </summary>
    static System.Threading.Timer? _UpdatingTimer;
    #endregion

    /// <summary>
    /// 初始化任务
    /// </summary>
    System.Threading.Tasks.Task? _InitializingTask = null;

    /// <summary>
    /// 控制对象
    /// </summary>
    public LiquidController LiquidController { get; private set; }


    #region Construction
    /// <summary>
    /// InitializeComponent must run first because the grid setup and the version label both use
    /// controls it creates. Updating stays off until the checkbox is ticked.
    /// </summary>
    public LiquidControllerMainForm( LiquidController controller )
    {
        LiquidController = controller;

        InitializeComponent();
        InitializeGridView();
        IsUpdateData = false;

        lblVersions.Text = $"{LiquidController.FirmwareVersion}, {LiquidController.HardwareVersion}";
    }

    #endregion

    #region Methods(Public)

    /// <summary>
    /// True while the periodic refresh is meant to run; only the checkbox handler changes it.
    /// </summary>
    public bool IsUpdateData { get; private set; }

    #endregion


    #region Wrapper events handler

    private int condition = 0;
    private IXVOTRA.BLL.Diagnosis.Logs.DiagnosisLogger? diagLogger = null;
    private System.Threading.Timer? loggerTimer = null;
    private void chbUpdate_CheckedChanged(object sender, EventArgs e)
    {
        // Toggling the flag instead of reading Checked keeps flag and box in step. A first tick
        // turns false into true, and writing Checked = true again raises no second event because
        // the value is unchanged.
        IsUpdateData = !IsUpdateData;
        chbUpdate.Checked = IsUpdateData;

        if (IsUpdateData )
        {
            // The task is started at most once per form, and it creates the timer only if the
            // static field is still empty.
            if (_InitializingTask == null)
            {
                _InitializingTask = new System.Threading.Tasks.Task(InitializeProc);
                _InitializingTask.Start();
            }

            // If the task has not yet created the timer, ?. skips this call and the timer runs
            // with its own 1000 ms delay and 300 ms period. Later re-enables restart it after 1000
            // ms with a 330 ms period.
            _UpdatingTimer?.Change(1000, 330);
        }
        else
        {
            // Passing -1 for both arguments halts the timer without disposing it, so the next tick
            // of the box can restart it.
            _UpdatingTimer?.Change(-1, -1);
        }
    }
    #endregion

    void InitializeGridView()
    {
        dgvData.RowStateChanged += new DataGridViewRowStateChangedEventHandler(DgvData_RowStateChanged);

        // UpdatingData later retrieves this same table through DataSource.
        dgvData.DataSource = LiquidControlDataTable.NewDataTable();

        // Config DataGridView
        dgvData.BackgroundColor = Color.White;
        dgvData.ShowCellToolTips = true;
        dgvData.ScrollBars = ScrollBars.Both;

        DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
        headerStyle.Font = new Font("Arial Unicode", 14, FontStyle.Bold);
        headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvData.ColumnHeadersDefaultCellStyle = headerStyle;

        // Set each column width for first three columns
        dgvData.ColumnHeadersHeight = 40;
        if( dgvData.Columns.Count >= 3 )
        {
            dgvData.Columns[0].Width = 150;
            dgvData.Columns[1].Width = 150;
            dgvData.Columns[2].Width = 140;
        }

        dgvData.AlternatingRowsDefaultCellStyle.BackColor = Color.LightGray;

        dgvData.DefaultCellStyle.Font = new Font("Arial Unicode", 12, FontStyle.Bold);
        dgvData.RowTemplate.Height = 30;
    }

    /// <summary>
    /// Shows a 1-based number in each row header, so index 0 shows 1 and index 4 shows 5.
    /// </summary>
    void DgvData_RowStateChanged( object? sender, DataGridViewRowStateChangedEventArgs e )
    {
        // Index from zero.
        e.Row.HeaderCell.Value = string.Format( "{0}", e.Row.Index + 1 );
    }
    void InitializeProc()
    {
        System.Threading.Tasks.Task.Delay(1000);

        // Because the field is static, a timer that another form instance already created is
        // reused rather than replaced.
        if (_UpdatingTimer == null)
        {
            _UpdatingTimer = new System.Threading.Timer(UpdatingTask, null, 1000, 300);
        }
    }

    #region Updating task 

    /// <summary>
    /// Runs on a timer thread, so grid access is sent to the UI thread with Invoke. An
    /// ObjectDisposedException raised when the grid is torn down during the call is swallowed.
    /// </summary>
    void UpdatingTask(object? state)
    {
        if (!dgvData.IsDisposed)
        {
            if (dgvData.InvokeRequired)
            {
                try
                {
                    dgvData.Invoke(UpdatingData);
                }
                catch (ObjectDisposedException) { }
            }
            else
                UpdatingData();
        }
        else
        {
            // Stops the timer once the grid is gone; the timer may already have been cleared by
            // Dispose when a queued callback runs late.
            _UpdatingTimer?.Change(-1, -1);
        }
    }

    void UpdatingData()
    {
        // Returns without doing anything if the grid is not bound to a DataTable.
        var dt = dgvData.DataSource as System.Data.DataTable;
        if (dt == null)
            return;

        LiquidControlDataTable.UpdateDataRows(dt, LiquidControlBoard.Instance.Livedata);
    }

    #endregion

    private void btnDebug_Click( object sender, EventArgs e )
    {

    }

    private void timer_Tick(object? state)
    {
        // Writes a fixed sample diagnosis entry with code 202. While diagLogger is null, ?. makes
        // the call do nothing.
        this.diagLogger?.Log(new IXVOTRA.BLL.Diagnosis.Logs.DiagnosisLogItem(DateTime.Now, 202, IXVOTRA.Common.Enum.TriggerType.NORMAL, "Error mesage...", "The Causes is ...", "The Solution is..."));
    }

    private void btnVent_Click(object sender, EventArgs e)
    {
        this.LiquidController.SetVent();
    }

    private void btnMeasure_Click(object sender, EventArgs e)
    {
        this.LiquidController.SetMeasure();
    }

    private void btnControl_Click(object sender, EventArgs e)
    {
        this.LiquidController.SetControl();
    }

    private void btnTarget_Click(object sender, EventArgs e)
    {
        var s = txtTarget.Text.Trim();

        // Text that does not parse leaves the target unchanged. A valid value such as 10 is sent
        // as a gauge target in kPa and shown on the button as Target: 10.
        if( double.TryParse(s, out var target))
        {
            this.LiquidController.SetControl(Obdalio.Core.PressureType.Gauge, target, PressureUnit.kPa);
            btnTarget.Text = $"Target: {target}";
        }
    }

    private void btnAutoStepTest_Click(object sender, EventArgs e)
    {
        using var autogStepTest = new AutoStepTestForm(LiquidController);
        autogStepTest.ShowDialog();         
    }

    private void btnExternalInterfaces_Click(object sender, EventArgs e)
    {
        using var extendInterfaces = new ExtendInterfaceTestForm(this.LiquidController);
        // The extended interface service is suspended while the modal dialog is open and resumed
        // after it closes.
        IXVOTRA.BLL.ExtInterface.ExtendInterfaceService.Instance.Suspend();
        extendInterfaces.ShowDialog();
        IXVOTRA.BLL.ExtInterface.ExtendInterfaceService.Instance.Resume();
    }

    private void btnFan_Click(object sender, EventArgs e)
    {
        var cpsInterface = IXVOTRA.BLL.ExtInterface.ExtendInterfaceService.Instance.DOs["CPS"] as ZeroReturnerInterface;
        // The as-cast yields null when the CPS entry is of another type, and then nothing changes.
        // An unparsable ratio is also ignored.
        if (cpsInterface != null)
        {
            var s = txtFanRatio.Text.Trim();
            if (float.TryParse(s, out var ratio))
            {
                cpsInterface._ValveOpenedRatioInLowPowerState = ratio;
            }
        }
    }

    private void btnFrontDoorInfo_Click(object sender, EventArgs e)
    {
        var frm = new FrontDoorForm();
        frm.Show();
    }

    private void btnElectrical_Click(object sender, EventArgs e)
    {
        var calForm = new IXVOTRA.BLL.Test.ELectricalCalibrationForm();
        calForm.Show();
    }

    #region Dispose
    /// <summary>Dispose all resources.</summary>
    protected override void Dispose( bool disposing )
    {
        // The timer is stopped before it is disposed, and the static field is cleared. A queued
        // callback then finds no timer, and a later form instance creates a new one.
        _UpdatingTimer?.Change( -1, -1 );
        _UpdatingTimer?.Dispose();
        _UpdatingTimer = null;

        if( disposing && (components != null) )
        {
            components.Dispose();
        }

        base.Dispose( disposing );
    }
    #endregion

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer? components = null;
    private Button btnDebug;
    private DataGridView dgvData;
    private Button btnVent;
    private Button btnMeasure;
    private Button btnControl;
    private Button btnTarget;
    private Label lblVersions;
    private Button btnAutoStepTest;
    private Button btnFrontDoorInfo;
    private Button btnFan;
    private Button btnExternalInterfaces;
    private TextBox txtFanRatio;
    private TextBox txtTarget;
    private CheckBox chbUpdate;
    private Button btnElectrical;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        btnDebug = new Button();
        dgvData = new DataGridView();
        btnVent = new Button();
        btnMeasure = new Button();
        btnControl = new Button();
        btnTarget = new Button();
        lblVersions = new Label();
        btnAutoStepTest = new Button();
        btnFrontDoorInfo = new Button();
        btnFan = new Button();
        btnExternalInterfaces = new Button();
        txtFanRatio = new TextBox();
        txtTarget = new TextBox();
        chbUpdate = new CheckBox();
        btnElectrical = new Button();
        ((System.ComponentModel.ISupportInitialize)dgvData).BeginInit();
        SuspendLayout();
        // 
        // btnDebug
        // 
        btnDebug.Location = new Point(627, 275);
        btnDebug.Name = "btnDebug";
        btnDebug.Size = new Size(152, 55);
        btnDebug.TabIndex = 1;
        btnDebug.Text = "Debug";
        btnDebug.UseVisualStyleBackColor = true;
        btnDebug.Click += btnDebug_Click;
        // 
        // dgvData
        // 
        dgvData.AllowUserToAddRows = false;
        dgvData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;
        dgvData.BorderStyle = BorderStyle.None;
        dgvData.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
        dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvData.Location = new Point(3, 4);
        dgvData.Name = "dgvData";
        dgvData.ReadOnly = true;
        dgvData.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
        dgvData.RowTemplate.Height = 25;
        dgvData.Size = new Size(580, 653);
        dgvData.TabIndex = 2;
        // 
        // btnVent
        // 
        btnVent.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
        btnVent.Location = new Point(627, 77);
        btnVent.Name = "btnVent";
        btnVent.Size = new Size(127, 57);
        btnVent.TabIndex = 3;
        btnVent.Text = "Vent";
        btnVent.UseVisualStyleBackColor = true;
        btnVent.Click += btnVent_Click;
        // 
        // btnMeasure
        // 
        btnMeasure.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
        btnMeasure.Location = new Point(774, 77);
        btnMeasure.Name = "btnMeasure";
        btnMeasure.Size = new Size(127, 57);
        btnMeasure.TabIndex = 3;
        btnMeasure.Text = "Measure";
        btnMeasure.UseVisualStyleBackColor = true;
        btnMeasure.Click += btnMeasure_Click;
        // 
        // btnControl
        // 
        btnControl.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
        btnControl.Location = new Point(916, 77);
        btnControl.Name = "btnControl";
        btnControl.Size = new Size(127, 57);
        btnControl.TabIndex = 3;
        btnControl.Text = "Control";
        btnControl.UseVisualStyleBackColor = true;
        btnControl.Click += btnControl_Click;
        // 
        // btnTarget
        // 
        btnTarget.Font = new Font("Microsoft YaHei UI", 10.5F, FontStyle.Bold, GraphicsUnit.Point);
        btnTarget.Location = new Point(627, 172);
        btnTarget.Name = "btnTarget";
        btnTarget.Size = new Size(150, 52);
        btnTarget.TabIndex = 4;
        btnTarget.Text = "Target:";
        btnTarget.UseVisualStyleBackColor = true;
        btnTarget.Click += btnTarget_Click;
        // 
        // lblVersions
        // 
        lblVersions.AutoSize = true;
        lblVersions.Font = new Font("Microsoft YaHei UI", 10.5F, FontStyle.Bold, GraphicsUnit.Point);
        lblVersions.Location = new Point(627, 9);
        lblVersions.Name = "lblVersions";
        lblVersions.Size = new Size(92, 19);
        lblVersions.TabIndex = 5;
        lblVersions.Text = "firmVersion";
        // 
        // btnAutoStepTest
        // 
        btnAutoStepTest.Font = new Font("Microsoft YaHei UI", 10.5F, FontStyle.Bold, GraphicsUnit.Point);
        btnAutoStepTest.Location = new Point(811, 275);
        btnAutoStepTest.Name = "btnAutoStepTest";
        btnAutoStepTest.Size = new Size(152, 55);
        btnAutoStepTest.TabIndex = 1;
        btnAutoStepTest.Text = "AutoStep Test";
        btnAutoStepTest.UseVisualStyleBackColor = true;
        btnAutoStepTest.Click += btnAutoStepTest_Click;
        // 
        // btnFrontDoorInfo
        // 
        btnFrontDoorInfo.Location = new Point(627, 355);
        btnFrontDoorInfo.Name = "btnFrontDoorInfo";
        btnFrontDoorInfo.Size = new Size(152, 55);
        btnFrontDoorInfo.TabIndex = 1;
        btnFrontDoorInfo.Text = "FrontDoor";
        btnFrontDoorInfo.UseVisualStyleBackColor = true;
        btnFrontDoorInfo.Click += btnFrontDoorInfo_Click;
        // 
        // btnFan
        // 
        btnFan.Location = new Point(811, 355);
        btnFan.Name = "btnFan";
        btnFan.Size = new Size(152, 55);
        btnFan.TabIndex = 6;
        btnFan.Text = "Fan";
        btnFan.UseVisualStyleBackColor = true;
        btnFan.Click += btnFan_Click;
        // 
        // btnExternalInterfaces
        // 
        btnExternalInterfaces.Font = new Font("Microsoft YaHei UI", 10.5F, FontStyle.Bold, GraphicsUnit.Point);
        btnExternalInterfaces.Location = new Point(987, 275);
        btnExternalInterfaces.Name = "btnExternalInterfaces";
        btnExternalInterfaces.Size = new Size(152, 55);
        btnExternalInterfaces.TabIndex = 1;
        btnExternalInterfaces.Text = "External Interface";
        btnExternalInterfaces.UseVisualStyleBackColor = true;
        btnExternalInterfaces.Click += btnExternalInterfaces_Click;
        // 
        // txtFanRatio
        // 
        txtFanRatio.Location = new Point(987, 371);
        txtFanRatio.Name = "txtFanRatio";
        txtFanRatio.Size = new Size(100, 23);
        txtFanRatio.TabIndex = 7;
        txtFanRatio.Text = "0.8";
        // 
        // txtTarget
        // 
        txtTarget.Location = new Point(801, 188);
        txtTarget.Name = "txtTarget";
        txtTarget.Size = new Size(100, 23);
        txtTarget.TabIndex = 10;
        txtTarget.Text = "10";
        // 
        // chbUpdate
        // 
        chbUpdate.AutoSize = true;
        chbUpdate.Font = new Font("Microsoft YaHei UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point);
        chbUpdate.Location = new Point(609, 620);
        chbUpdate.Name = "chbUpdate";
        chbUpdate.Size = new Size(145, 29);
        chbUpdate.TabIndex = 11;
        chbUpdate.Text = "Update data";
        chbUpdate.UseVisualStyleBackColor = true;
        chbUpdate.CheckedChanged += chbUpdate_CheckedChanged;
        // 
        // btnElectrical
        // 
        btnElectrical.Location = new Point(625, 438);
        btnElectrical.Name = "btnElectrical";
        btnElectrical.Size = new Size(152, 55);
        btnElectrical.TabIndex = 12;
        btnElectrical.Text = "Electrical";
        btnElectrical.UseVisualStyleBackColor = true;
        btnElectrical.Click += btnElectrical_Click;
        // 
        // LiquidControllerMainForm
        // 
        AutoScaleDimensions = new SizeF(7F, 17F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(1233, 661);
        Controls.Add(btnElectrical);
        Controls.Add(chbUpdate);
        Controls.Add(txtTarget);
        Controls.Add(txtFanRatio);
        Controls.Add(btnFan);
        Controls.Add(lblVersions);
        Controls.Add(btnTarget);
        Controls.Add(btnControl);
        Controls.Add(btnMeasure);
        Controls.Add(btnVent);
        Controls.Add(dgvData);
        Controls.Add(btnExternalInterfaces);
        Controls.Add(btnAutoStepTest);
        Controls.Add(btnFrontDoorInfo);
        Controls.Add(btnDebug);
        Name = "LiquidControllerMainForm";
        Text = "LiquidMainForm";
        ((System.ComponentModel.ISupportInitialize)dgvData).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
