#nullable disable

namespace IXVOTRA.BLL.Gas
{
    partial class GasControllerMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnDebug;
        private System.Windows.Forms.DataGridView dgvData;
        private System.Windows.Forms.Button btnVent;
        private System.Windows.Forms.Button btnMeasure;
        private System.Windows.Forms.Button btnControl;
        private System.Windows.Forms.Button btnTarget;
        private System.Windows.Forms.Label lblVersions;
        private System.Windows.Forms.Button btnAutoStepTest;
        private System.Windows.Forms.Button btnSensorZeroPointDetection_150;
        private System.Windows.Forms.Button btnFan;
        private System.Windows.Forms.Button btnExternalInterfaces;
        private System.Windows.Forms.TextBox txtFanRatio;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtTarget;
        private System.Windows.Forms.CheckBox chbUpdate;
        private System.Windows.Forms.Button btnElectrical;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDebug = new System.Windows.Forms.Button();
            this.dgvData = new System.Windows.Forms.DataGridView();
            this.btnVent = new System.Windows.Forms.Button();
            this.btnMeasure = new System.Windows.Forms.Button();
            this.btnControl = new System.Windows.Forms.Button();
            this.btnTarget = new System.Windows.Forms.Button();
            this.lblVersions = new System.Windows.Forms.Label();
            this.btnAutoStepTest = new System.Windows.Forms.Button();
            this.btnSensorZeroPointDetection_150 = new System.Windows.Forms.Button();
            this.btnFan = new System.Windows.Forms.Button();
            this.btnExternalInterfaces = new System.Windows.Forms.Button();
            this.txtFanRatio = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtTarget = new System.Windows.Forms.TextBox();
            this.chbUpdate = new System.Windows.Forms.CheckBox();
            this.btnElectrical = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDebug
            // 
            this.btnDebug.Location = new System.Drawing.Point(627, 275);
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.Size = new System.Drawing.Size(152, 55);
            this.btnDebug.TabIndex = 1;
            this.btnDebug.Text = "Debug";
            this.btnDebug.UseVisualStyleBackColor = true;
            this.btnDebug.Click += new System.EventHandler(this.btnDebug_Click);
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AllowUserToResizeRows = false;
            this.dgvData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvData.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvData.Location = new System.Drawing.Point(0, 0);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            this.dgvData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.dgvData.RowTemplate.Height = 25;
            this.dgvData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvData.ShowEditingIcon = false;
            this.dgvData.Size = new System.Drawing.Size(610, 649);
            this.dgvData.TabIndex = 2;
            // 
            // btnVent
            // 
            this.btnVent.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnVent.Location = new System.Drawing.Point(627, 77);
            this.btnVent.Name = "btnVent";
            this.btnVent.Size = new System.Drawing.Size(127, 57);
            this.btnVent.TabIndex = 3;
            this.btnVent.Text = "Vent";
            this.btnVent.UseVisualStyleBackColor = true;
            this.btnVent.Click += new System.EventHandler(this.btnVent_Click);
            // 
            // btnMeasure
            // 
            this.btnMeasure.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnMeasure.Location = new System.Drawing.Point(774, 77);
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.Size = new System.Drawing.Size(127, 57);
            this.btnMeasure.TabIndex = 3;
            this.btnMeasure.Text = "Measure";
            this.btnMeasure.UseVisualStyleBackColor = true;
            this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
            // 
            // btnControl
            // 
            this.btnControl.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnControl.Location = new System.Drawing.Point(916, 77);
            this.btnControl.Name = "btnControl";
            this.btnControl.Size = new System.Drawing.Size(127, 57);
            this.btnControl.TabIndex = 3;
            this.btnControl.Text = "Control";
            this.btnControl.UseVisualStyleBackColor = true;
            this.btnControl.Click += new System.EventHandler(this.btnControl_Click);
            // 
            // btnTarget
            // 
            this.btnTarget.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTarget.Location = new System.Drawing.Point(627, 172);
            this.btnTarget.Name = "btnTarget";
            this.btnTarget.Size = new System.Drawing.Size(150, 52);
            this.btnTarget.TabIndex = 4;
            this.btnTarget.Text = "Target:";
            this.btnTarget.UseVisualStyleBackColor = true;
            this.btnTarget.Click += new System.EventHandler(this.btnTarget_Click);
            // 
            // lblVersions
            // 
            this.lblVersions.AutoSize = true;
            this.lblVersions.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblVersions.Location = new System.Drawing.Point(627, 9);
            this.lblVersions.Name = "lblVersions";
            this.lblVersions.Size = new System.Drawing.Size(92, 19);
            this.lblVersions.TabIndex = 5;
            this.lblVersions.Text = "firmVersion";
            // 
            // btnAutoStepTest
            // 
            this.btnAutoStepTest.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnAutoStepTest.Location = new System.Drawing.Point(811, 275);
            this.btnAutoStepTest.Name = "btnAutoStepTest";
            this.btnAutoStepTest.Size = new System.Drawing.Size(152, 55);
            this.btnAutoStepTest.TabIndex = 1;
            this.btnAutoStepTest.Text = "AutoStep Test";
            this.btnAutoStepTest.UseVisualStyleBackColor = true;
            this.btnAutoStepTest.Click += new System.EventHandler(this.btnAutoStepTest_Click);
            // 
            // btnSensorZeroPointDetection_150
            // 
            this.btnSensorZeroPointDetection_150.Location = new System.Drawing.Point(627, 355);
            this.btnSensorZeroPointDetection_150.Name = "btnSensorZeroPointDetection_150";
            this.btnSensorZeroPointDetection_150.Size = new System.Drawing.Size(152, 55);
            this.btnSensorZeroPointDetection_150.TabIndex = 1;
            this.btnSensorZeroPointDetection_150.Text = "SensorZeroPointDetection_150";
            this.btnSensorZeroPointDetection_150.UseVisualStyleBackColor = true;
            this.btnSensorZeroPointDetection_150.Click += new System.EventHandler(this.btnSensorZeroPointDetection_150_Click);
            // 
            // btnFan
            // 
            this.btnFan.Location = new System.Drawing.Point(811, 355);
            this.btnFan.Name = "btnFan";
            this.btnFan.Size = new System.Drawing.Size(152, 55);
            this.btnFan.TabIndex = 6;
            this.btnFan.Text = "Fan";
            this.btnFan.UseVisualStyleBackColor = true;
            this.btnFan.Click += new System.EventHandler(this.btnFan_Click);
            // 
            // btnExternalInterfaces
            // 
            this.btnExternalInterfaces.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnExternalInterfaces.Location = new System.Drawing.Point(987, 275);
            this.btnExternalInterfaces.Name = "btnExternalInterfaces";
            this.btnExternalInterfaces.Size = new System.Drawing.Size(152, 55);
            this.btnExternalInterfaces.TabIndex = 1;
            this.btnExternalInterfaces.Text = "External Interface";
            this.btnExternalInterfaces.UseVisualStyleBackColor = true;
            this.btnExternalInterfaces.Click += new System.EventHandler(this.btnExternalInterfaces_Click);
            // 
            // txtFanRatio
            // 
            this.txtFanRatio.Location = new System.Drawing.Point(987, 371);
            this.txtFanRatio.Name = "txtFanRatio";
            this.txtFanRatio.Size = new System.Drawing.Size(100, 23);
            this.txtFanRatio.TabIndex = 7;
            this.txtFanRatio.Text = "0.3";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dgvData);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(610, 649);
            this.panel1.TabIndex = 8;
            // 
            // txtTarget
            // 
            this.txtTarget.Location = new System.Drawing.Point(803, 176);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.Size = new System.Drawing.Size(100, 23);
            this.txtTarget.TabIndex = 9;
            this.txtTarget.Text = "10";
            // 
            // chbUpdate
            // 
            this.chbUpdate.AutoSize = true;
            this.chbUpdate.Font = new System.Drawing.Font("Microsoft YaHei UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.chbUpdate.Location = new System.Drawing.Point(634, 608);
            this.chbUpdate.Name = "chbUpdate";
            this.chbUpdate.Size = new System.Drawing.Size(145, 29);
            this.chbUpdate.TabIndex = 12;
            this.chbUpdate.Text = "Update data";
            this.chbUpdate.UseVisualStyleBackColor = true;
            this.chbUpdate.CheckedChanged += new System.EventHandler(this.chbUpdate_CheckedChanged);
            // 
            // btnElectrical
            // 
            this.btnElectrical.Location = new System.Drawing.Point(627, 446);
            this.btnElectrical.Name = "btnElectrical";
            this.btnElectrical.Size = new System.Drawing.Size(152, 55);
            this.btnElectrical.TabIndex = 13;
            this.btnElectrical.Text = "Electrical";
            this.btnElectrical.UseVisualStyleBackColor = true;
            this.btnElectrical.Click += new System.EventHandler(this.btnElectrical_Click);
            // 
            // GasControllerMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1158, 649);
            this.Controls.Add(this.btnElectrical);
            this.Controls.Add(this.chbUpdate);
            this.Controls.Add(this.txtTarget);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtFanRatio);
            this.Controls.Add(this.btnFan);
            this.Controls.Add(this.lblVersions);
            this.Controls.Add(this.btnTarget);
            this.Controls.Add(this.btnControl);
            this.Controls.Add(this.btnMeasure);
            this.Controls.Add(this.btnVent);
            this.Controls.Add(this.btnExternalInterfaces);
            this.Controls.Add(this.btnAutoStepTest);
            this.Controls.Add(this.btnSensorZeroPointDetection_150);
            this.Controls.Add(this.btnDebug);
            this.Name = "GasControllerMainForm";
            this.Text = "GasMainForm";
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
