/*
 * A test window for manually driving and watching the extended digital outputs (DO1 to DO3, DRV1,
 * DRV2 and CPS). Each output button flips its output through InterfaceManager or
 * ExtendInterfaceService and then redraws every button's ON/OFF text. A 300 ms UI timer repeats
 * that redraw and also updates the 24V and switch status labels. The LogicTest button assigns
 * running modes to DRV1 and DRV2 on a background task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Platform;

namespace IXVOTRA.BLL.Test;

public class ExtendInterfaceTestForm : Form
{
    private static BaseRunningMode _RunningMode = new ManualRunningMode(Obdalio.Core.Switch.SwitchStatus.Closed);

    private BaseController _Controller;
    /// <summary>
    /// UpdateStatus runs before the timer starts, so the buttons show the real output states rather
    /// than the designer's placeholder "ON" text.
    /// </summary>
    public ExtendInterfaceTestForm(BaseController controller)
    {
        InitializeComponent();

        _Controller = controller;

        UpdateStatus();

        _UpdateTimer.Tick += _UpdateTimer_Tick;
        // A System.Windows.Forms.Timer raises Tick on the UI thread, so the handler can write to
        // controls directly without Invoke.
        _UpdateTimer.Interval = 300;
        _UpdateTimer.Enabled = true;
    }

    System.Windows.Forms.Timer _UpdateTimer = new System.Windows.Forms.Timer();

    const string D24VStatus_Format = "D24V Status: {0}";
    const string SWStatus_Format = "Switch Status: {0}";

    /// <summary>
    /// The two status labels are only written here, so until the first tick, about 300 ms after
    /// construction, they show the designer's "{0}" placeholder text.
    /// </summary>
    private void _UpdateTimer_Tick(object? sender, EventArgs e)
    {
        UpdateStatus();

        lbl24VStats.Text = string.Format(D24VStatus_Format, InterfaceManager.IsD24VNormal() ? "Good" : "Bad");
        // Only SwitchStatus.Opened shows "Open"; every other value of the board's switch status is
        // shown as "Closed".
        lblSwitchStatus.Text = string.Format(SWStatus_Format, _Controller.Board.SwitchStatus == Obdalio.Core.Switch.SwitchStatus.Opened ? "Open" : "Closed");
    }

    /// <summary>
    /// Each button reflects the state read back at call time, so outside changes, such as a running
    /// mode driving an output, appear within one timer period.
    /// </summary>
    private void UpdateStatus()
    {        
        btnDO1.Text = InterfaceManager.IsDO1On ? "ON" : "OFF";
        btnDO2.Text = InterfaceManager.IsDO2On ? "ON" : "OFF";
        btnDO3.Text = InterfaceManager.IsDO3On ? "ON" : "OFF";

        btnDRV1.Text = InterfaceManager.IsDRV1On ? "ON" : "OFF";
        btnDRV2.Text = InterfaceManager.IsDRV2On ? "ON" : "OFF";

        var cpsDO = ExtendInterfaceService.Instance.CPSInterface;
        if (cpsDO != null)
        {
            btnCPS.Text = cpsDO.GetStatus() ? "ON" : "OFF";
        }
        else
            btnCPS.Text = "";
    }

    /// <summary>
    /// Each toggle handler reads the current state, writes its inverse and redraws at once instead
    /// of waiting for the next timer tick.
    /// </summary>
    private void btnDO1_Click(object sender, EventArgs e)
    {
        InterfaceManager.SetDO1Status(!InterfaceManager.IsDO1On);
        UpdateStatus();
    }

    private void btnDO2_Click(object sender, EventArgs e)
    {
        InterfaceManager.SetDO2Status(!InterfaceManager.IsDO2On);
        UpdateStatus();
    }

    private void btnDO3_Click(object sender, EventArgs e)
    {
        InterfaceManager.SetDO3Status(!InterfaceManager.IsDO3On);
        UpdateStatus();
    }

    private void btnDRV1_Click(object sender, EventArgs e)
    {
        InterfaceManager.SetDRV1Status(!InterfaceManager.IsDRV1On);
        UpdateStatus();
    }

    private void btnDRV2_Click(object sender, EventArgs e)
    {
        InterfaceManager.SetDRV2Status(!InterfaceManager.IsDRV2On);
        UpdateStatus();
    }

    private void btnCPS_Click(object sender, EventArgs e)
    {
        var cpsDO = ExtendInterfaceService.Instance.CPSInterface;

        // With no CPS interface, the click changes nothing and only redraws the buttons.
        if (cpsDO != null)
        {
            cpsDO.SetStatus(!cpsDO.GetStatus());
        }

        UpdateStatus();
    }

    private void btnLogicTest_Click(object sender, EventArgs e)
    {
        // Both test methods run one after the other on a thread-pool thread. They touch only
        // ExtendInterfaceService and no controls, so they need no marshalling back to the UI
        // thread.
        Task.Run(() =>
        {
            TestSwitchWithoutDeadbandRunningMode();
            TestPositiveSupplyRunningMode();
        });
    }

    private void TestManulaMode()
    {
        // One ManualRunningMode instance is shared by DO1, DO2 and DRV1.
        ManualRunningMode manulaMode = new ManualRunningMode(Obdalio.Core.Switch.SwitchStatus.Closed);
        ExtendInterfaceService.Instance.SetDORunningMode("DO1", manulaMode);
        ExtendInterfaceService.Instance.SetDORunningMode("DO2", manulaMode);
        ExtendInterfaceService.Instance.SetDORunningMode("DRV1", manulaMode);

        ExtendInterfaceService.Instance.DOs["DO1"].SetStatus(true);
        ExtendInterfaceService.Instance.DOs["DO2"].SetStatus(true);
        ExtendInterfaceService.Instance.DOs["DRV1"].SetStatus(true);

        // Holds the three outputs on for 10 seconds and blocks the calling thread for that whole
        // time.
        Thread.Sleep(10000);
        ExtendInterfaceService.Instance.DOs["DO1"].SetStatus(false);
        ExtendInterfaceService.Instance.DOs["DO2"].SetStatus(false);
        ExtendInterfaceService.Instance.DOs["DRV1"].SetStatus(false);
    }

    private void TestStatusMode()
    {
        StatusRunningMode runningMode = new StatusRunningMode(Obdalio.Core.Switch.SwitchStatus.Closed);
        // The mode is configured before it is handed to the service.
        runningMode.IsControllingStatusSelected = true;

        ExtendInterfaceService.Instance.SetDORunningMode("DO3", runningMode);
    }


    private void TestSwitchRunningMode()
    {
        SwitchRunningMode runningMode = new SwitchRunningMode(Obdalio.Core.Switch.SwitchStatus.Closed, 
            Common.Enum.ExtendInterfaceRefProcessVariable.Position1, 2000, 1000);

        ExtendInterfaceService.Instance.SetDORunningMode("DO1", runningMode);
    }

    private void TestSwitchWithoutDeadbandRunningMode()
    {
        SwitchWithoutDeadbandRunningMode runningMode = new SwitchWithoutDeadbandRunningMode(Obdalio.Core.Switch.SwitchStatus.Closed,
             Common.Enum.ExtendInterfaceRefProcessVariable.Hydrant1Pressure, 5, true, false, false);

        // Assigning a mode to DRV1 here makes the DRV1 button follow that mode's output through
        // the timer refresh.
        ExtendInterfaceService.Instance.SetDORunningMode("DRV1", runningMode);
    }

    private void TestPositiveSupplyRunningMode()
    {
        PositiveSupplyRunningMode runningMode = new PositiveSupplyRunningMode();

        ExtendInterfaceService.Instance.SetDORunningMode("DRV2", runningMode);
    }
    #region designer
    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        // The update timer is not registered in components, so it has to be stopped and disposed
        // here explicitly; stopping it first keeps later ticks from touching disposed controls.
        _UpdateTimer.Enabled = false;
        _UpdateTimer.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        btnDO1 = new System.Windows.Forms.Button();
        lblDO1 = new System.Windows.Forms.Label();
        btnDO2 = new System.Windows.Forms.Button();
        label1 = new System.Windows.Forms.Label();
        btnDO3 = new System.Windows.Forms.Button();
        label2 = new System.Windows.Forms.Label();
        btnDRV1 = new System.Windows.Forms.Button();
        btnDRV2 = new System.Windows.Forms.Button();
        btnCPS = new System.Windows.Forms.Button();
        label3 = new System.Windows.Forms.Label();
        label4 = new System.Windows.Forms.Label();
        label5 = new System.Windows.Forms.Label();
        lbl24VStats = new System.Windows.Forms.Label();
        lblSwitchStatus = new System.Windows.Forms.Label();
        btnLogicTest = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // btnDO1
        // 
        btnDO1.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnDO1.Location = new System.Drawing.Point(59, 68);
        btnDO1.Name = "btnDO1";
        btnDO1.Size = new System.Drawing.Size(156, 55);
        btnDO1.TabIndex = 0;
        btnDO1.Text = "ON";
        btnDO1.UseVisualStyleBackColor = true;
        btnDO1.Click += btnDO1_Click;
        // 
        // lblDO1
        // 
        lblDO1.AutoSize = true;
        lblDO1.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        lblDO1.Location = new System.Drawing.Point(120, 44);
        lblDO1.Name = "lblDO1";
        lblDO1.Size = new System.Drawing.Size(44, 21);
        lblDO1.TabIndex = 1;
        lblDO1.Text = "DO1";
        // 
        // btnDO2
        // 
        btnDO2.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnDO2.Location = new System.Drawing.Point(280, 68);
        btnDO2.Name = "btnDO2";
        btnDO2.Size = new System.Drawing.Size(156, 55);
        btnDO2.TabIndex = 0;
        btnDO2.Text = "ON";
        btnDO2.UseVisualStyleBackColor = true;
        btnDO2.Click += btnDO2_Click;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        label1.Location = new System.Drawing.Point(341, 44);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(44, 21);
        label1.TabIndex = 1;
        label1.Text = "DO2";
        // 
        // btnDO3
        // 
        btnDO3.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnDO3.Location = new System.Drawing.Point(507, 68);
        btnDO3.Name = "btnDO3";
        btnDO3.Size = new System.Drawing.Size(156, 55);
        btnDO3.TabIndex = 0;
        btnDO3.Text = "ON";
        btnDO3.UseVisualStyleBackColor = true;
        btnDO3.Click += btnDO3_Click;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        label2.Location = new System.Drawing.Point(550, 44);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(44, 21);
        label2.TabIndex = 1;
        label2.Text = "DO3";
        // 
        // btnDRV1
        // 
        btnDRV1.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnDRV1.Location = new System.Drawing.Point(280, 209);
        btnDRV1.Name = "btnDRV1";
        btnDRV1.Size = new System.Drawing.Size(156, 55);
        btnDRV1.TabIndex = 0;
        btnDRV1.Text = "ON";
        btnDRV1.UseVisualStyleBackColor = true;
        btnDRV1.Click += btnDRV1_Click;
        // 
        // btnDRV2
        // 
        btnDRV2.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnDRV2.Location = new System.Drawing.Point(503, 209);
        btnDRV2.Name = "btnDRV2";
        btnDRV2.Size = new System.Drawing.Size(156, 55);
        btnDRV2.TabIndex = 0;
        btnDRV2.Text = "ON";
        btnDRV2.UseVisualStyleBackColor = true;
        btnDRV2.Click += btnDRV2_Click;
        // 
        // btnCPS
        // 
        btnCPS.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnCPS.Location = new System.Drawing.Point(59, 209);
        btnCPS.Name = "btnCPS";
        btnCPS.Size = new System.Drawing.Size(156, 55);
        btnCPS.TabIndex = 0;
        btnCPS.Text = "ON";
        btnCPS.UseVisualStyleBackColor = true;
        btnCPS.Click += btnCPS_Click;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        label3.Location = new System.Drawing.Point(341, 185);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(52, 21);
        label3.TabIndex = 1;
        label3.Text = "DRV1";
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        label4.Location = new System.Drawing.Point(564, 185);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(52, 21);
        label4.TabIndex = 1;
        label4.Text = "DRV2";
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        label5.Location = new System.Drawing.Point(106, 185);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(40, 21);
        label5.TabIndex = 1;
        label5.Text = "CPS";
        // 
        // lbl24VStats
        // 
        lbl24VStats.AutoSize = true;
        lbl24VStats.Font = new System.Drawing.Font("Microsoft YaHei UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        lbl24VStats.ForeColor = System.Drawing.SystemColors.Highlight;
        lbl24VStats.Location = new System.Drawing.Point(44, 357);
        lbl24VStats.Name = "lbl24VStats";
        lbl24VStats.Size = new System.Drawing.Size(152, 26);
        lbl24VStats.TabIndex = 1;
        lbl24VStats.Text = "24V Status: {0}";
        // 
        // lblSwitchStatus
        // 
        lblSwitchStatus.AutoSize = true;
        lblSwitchStatus.Font = new System.Drawing.Font("Microsoft YaHei UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        lblSwitchStatus.ForeColor = System.Drawing.SystemColors.Highlight;
        lblSwitchStatus.Location = new System.Drawing.Point(323, 357);
        lblSwitchStatus.Name = "lblSwitchStatus";
        lblSwitchStatus.Size = new System.Drawing.Size(118, 26);
        lblSwitchStatus.TabIndex = 1;
        lblSwitchStatus.Text = "Switch:  {0}";
        // 
        // btnLogicTest
        // 
        btnLogicTest.Font = new System.Drawing.Font("Microsoft YaHei UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnLogicTest.Location = new System.Drawing.Point(603, 342);
        btnLogicTest.Name = "btnLogicTest";
        btnLogicTest.Size = new System.Drawing.Size(156, 55);
        btnLogicTest.TabIndex = 0;
        btnLogicTest.Text = "LogicTest";
        btnLogicTest.UseVisualStyleBackColor = true;
        btnLogicTest.Click += btnLogicTest_Click;
        // 
        // ExtendInterfaceTestForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(800, 450);
        Controls.Add(label5);
        Controls.Add(label2);
        Controls.Add(label4);
        Controls.Add(label1);
        Controls.Add(label3);
        Controls.Add(lblSwitchStatus);
        Controls.Add(lbl24VStats);
        Controls.Add(lblDO1);
        Controls.Add(btnCPS);
        Controls.Add(btnDO3);
        Controls.Add(btnLogicTest);
        Controls.Add(btnDRV2);
        Controls.Add(btnDO2);
        Controls.Add(btnDRV1);
        Controls.Add(btnDO1);
        Name = "ExtendInterfaceTestForm";
        Text = "ExternalInterfaceForm";
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion

    /// <summary>
    ///  Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// These fields are assigned in InitializeComponent, which the constructor calls before
    /// UpdateStatus reads them.
    /// </summary>
    private Button btnDO1;
    private Label lblDO1;
    private Button btnDO2;
    private Label label1;
    private Button btnDO3;
    private Label label2;
    private Button btnDRV1;
    private Button btnDRV2;
    private Button btnCPS;
    private Label label3;
    private Label label4;
    private Label label5;
    private Label lbl24VStats;
    private Label lblSwitchStatus;
    private Button btnLogicTest;
}
