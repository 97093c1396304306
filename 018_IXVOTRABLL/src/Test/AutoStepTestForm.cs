/*
 * A test window that drives the AutoStepManager singleton against a given controller. The
 * constructor sets a point-mode option, makes the controller the output, and subscribes to
 * running-info and running-state events. Buttons start or stop, pause or continue, and move to the
 * next or previous point. Event handlers marshal onto the UI thread to update button captions and
 * the info label. Handlers are removed on closing because the singleton outlives the form.
 */
using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obdalio.Core;

namespace IXVOTRA.BLL.Test
{
    public class AutoStepTestForm : Form
    {
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnNextPoint;
        private System.Windows.Forms.Button btnPrevPoint;
        private System.Windows.Forms.Label lblInfo;

        private System.ComponentModel.IContainer components = null;

        public AutoStepTestForm(BaseController controller)
        {
            InitializeComponent();
            // Pause stays hidden until the manager reports Running.
            btnPause.Visible = false;
            this.btnStart.Text = "Start";

            int travel = 0;
            int points = 10;
            // Point mode, absolute travel, 10 points and a travel of 0, in kPa with dynamic
            // pressure.
            AutoStepOption option = new AutoStepOption(StepMode.Point, TravelMode.Absolute, points, travel, 0, 0, 8000, PressureUnit.kPa, PressureType.Dynamic, 5);
            // SetOption returns an object that accepts SetOutput, so option and output are set in
            // one chained call on the singleton.
            AutoStepManager.Instance.SetOption(option).SetOutput(controller);

            // Removing before adding guards against a double subscription of this form's handlers.
            AutoStepManager.Instance.OnRunningInfoChanged -= Instance_OnRunningInfoChanged;
            AutoStepManager.Instance.OnRunningInfoChanged += Instance_OnRunningInfoChanged;
            AutoStepManager.Instance.OnAutoStepRunningStateChanged -= Instance_OnAutoStepRunningStateChanged;
            AutoStepManager.Instance.OnAutoStepRunningStateChanged += Instance_OnAutoStepRunningStateChanged;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Unsubscribing stops the singleton from calling into a closed form.
            AutoStepManager.Instance.OnRunningInfoChanged -= Instance_OnRunningInfoChanged;
            AutoStepManager.Instance.OnAutoStepRunningStateChanged -= Instance_OnAutoStepRunningStateChanged;
        }

        private void Instance_OnAutoStepRunningStateChanged(AutoStepManager sender, AutoStepRunningState state)
        {
            // State events may come from a worker thread; Invoke blocks until the UI thread has
            // applied the change.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<AutoStepRunningState>(UpdateRunningState), state);
            }
            else
            {
                UpdateRunningState(state);
            }
        }

        private void UpdateRunningState(AutoStepRunningState state)
        {
            // Pausing only relabels Pause as Continue, and Start keeps reading Stop; any other
            // state leaves the buttons unchanged.
            switch (state)
            {
                case AutoStepRunningState.Running:
                    btnStart.Text = "Stop";
                    btnPause.Text = "Pause";
                    btnPause.Visible = true;
                    break;
                case AutoStepRunningState.Stopped:
                    btnStart.Text = "Start";
                    btnPause.Visible = false;
                    break;
                case AutoStepRunningState.Pausing:
                    btnPause.Text = "Continue";
                    break;
            }
        }

        private void Instance_OnRunningInfoChanged(AutoStepManager sender, AutoStepRunningInfo runningInfo)
        {
            if (lblInfo.InvokeRequired)
            {
                lblInfo.Invoke(new Action<AutoStepRunningInfo>(UpdateInfo), runningInfo);
            }
            else
            {
                UpdateInfo(runningInfo);
            }
        }

        private void UpdateInfo(AutoStepRunningInfo info)
        {
            string processType = info.Current.IsUpProcess ? "UP" : "DOWN";
            // Index and cycle are shown one-based: ProcessPointIndex 2 of 10 on CycleIndex 0 of 5
            // reads "index =3/10, Circle=1/5".
            lblInfo.Text = $"Point={info.Current.Value}; Process = {processType}; index ={info.Current.ProcessPointIndex + 1}/{info.Current.ProcessPointsCount}, Circle={info.CycleIndex + 1}/{info.Cycles}";
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Start only from Stopped; in any other state, Pausing included, the button stops the
            // run.
            if (AutoStepManager.Instance.RunningState == AutoStepRunningState.Stopped)
            {
                AutoStepManager.Instance.Start();
            }
            else
            {
                AutoStepManager.Instance.Stop();
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // Pausing resumes; any other state, even Stopped, calls Pause.
            if (AutoStepManager.Instance.RunningState == AutoStepRunningState.Pausing)
                AutoStepManager.Instance.Continue();
            else
                AutoStepManager.Instance.Pause();
        }

        private void btnNextPoint_Click(object sender, EventArgs e)
        {
            // Point navigation is left to the manager; no running state is checked here.
            AutoStepManager.Instance.MoveToTheNextPoint();
        }

        private void btnPrevPoint_Click(object sender, EventArgs e)
        {
            AutoStepManager.Instance.MoveToThePrevPoint();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components when disposed explicitly.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStart = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnNextPoint = new System.Windows.Forms.Button();
            this.btnPrevPoint = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(572, 344);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(131, 50);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnPause
            // 
            this.btnPause.Location = new System.Drawing.Point(435, 344);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(131, 50);
            this.btnPause.TabIndex = 0;
            this.btnPause.Text = "Pause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnNextPoint
            // 
            this.btnNextPoint.Location = new System.Drawing.Point(298, 344);
            this.btnNextPoint.Name = "btnNextPoint";
            this.btnNextPoint.Size = new System.Drawing.Size(131, 50);
            this.btnNextPoint.TabIndex = 0;
            this.btnNextPoint.Text = " Next Point";
            this.btnNextPoint.UseVisualStyleBackColor = true;
            this.btnNextPoint.Click += new System.EventHandler(this.btnNextPoint_Click);
            // 
            // btnPrevPoint
            // 
            this.btnPrevPoint.Location = new System.Drawing.Point(145, 344);
            this.btnPrevPoint.Name = "btnPrevPoint";
            this.btnPrevPoint.Size = new System.Drawing.Size(131, 50);
            this.btnPrevPoint.TabIndex = 0;
            this.btnPrevPoint.Text = "Prev Point";
            this.btnPrevPoint.UseVisualStyleBackColor = true;
            this.btnPrevPoint.Click += new System.EventHandler(this.btnPrevPoint_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfo.Location = new System.Drawing.Point(158, 30);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(315, 21);
            this.lblInfo.TabIndex = 1;
            this.lblInfo.Text = "Point={}; Process ={}; index ={}, Circle={}";
            // 
            // AutoStepTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnPrevPoint);
            this.Controls.Add(this.btnNextPoint);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnStart);
            this.Name = "AutoStepTestForm";
            this.Text = "AutoStepTestForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
    }
