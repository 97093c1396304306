using System.Windows.Forms;

namespace IXVOTRA.BLL.Test
{
    partial class ELectricalCalibrationForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lab1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbItem = new System.Windows.Forms.TextBox();
            this.tbType = new System.Windows.Forms.TextBox();
            this.tbstandard1 = new System.Windows.Forms.TextBox();
            this.tbstandard2 = new System.Windows.Forms.TextBox();
            this.tbstandard3 = new System.Windows.Forms.TextBox();
            this.tbPoint1 = new System.Windows.Forms.TextBox();
            this.tbPoint2 = new System.Windows.Forms.TextBox();
            this.tbPoint3 = new System.Windows.Forms.TextBox();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnGetCalibration = new System.Windows.Forms.Button();
            this.btnCancelZero = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lbValue = new System.Windows.Forms.Label();
            this.btn10V = new System.Windows.Forms.Button();
            this.btn1V = new System.Windows.Forms.Button();
            this.btn22mA = new System.Windows.Forms.Button();
            this.btn22mA24V = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lab1
            // 
            this.lab1.AutoSize = true;
            this.lab1.Location = new System.Drawing.Point(55, 86);
            this.lab1.Name = "lab1";
            this.lab1.Size = new System.Drawing.Size(107, 102);
            this.lab1.TabIndex = 0;
            this.lab1.Text = "项目\r\nVoltage_mV = 0,\r\nVoltage_1V = 1,\r\nVoltage_10V = 2,\r\nCurrent_mA = 3,\r\nAll = 0xFF,";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(323, 83);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 51);
            this.label2.TabIndex = 0;
            this.label2.Text = "数据类型厂家用户\r\nF\r\nU\r\n";
            // 
            // tbItem
            // 
            this.tbItem.Location = new System.Drawing.Point(168, 83);
            this.tbItem.Name = "tbItem";
            this.tbItem.Size = new System.Drawing.Size(100, 23);
            this.tbItem.TabIndex = 1;
            this.tbItem.Text = "1";
            // 
            // tbType
            // 
            this.tbType.Location = new System.Drawing.Point(469, 80);
            this.tbType.Name = "tbType";
            this.tbType.Size = new System.Drawing.Size(100, 23);
            this.tbType.TabIndex = 1;
            this.tbType.Text = "F";
            // 
            // tbstandard1
            // 
            this.tbstandard1.Location = new System.Drawing.Point(168, 226);
            this.tbstandard1.Name = "tbstandard1";
            this.tbstandard1.Size = new System.Drawing.Size(100, 23);
            this.tbstandard1.TabIndex = 1;
            // 
            // tbstandard2
            // 
            this.tbstandard2.Location = new System.Drawing.Point(168, 266);
            this.tbstandard2.Name = "tbstandard2";
            this.tbstandard2.Size = new System.Drawing.Size(100, 23);
            this.tbstandard2.TabIndex = 1;
            // 
            // tbstandard3
            // 
            this.tbstandard3.Location = new System.Drawing.Point(168, 306);
            this.tbstandard3.Name = "tbstandard3";
            this.tbstandard3.Size = new System.Drawing.Size(100, 23);
            this.tbstandard3.TabIndex = 1;
            // 
            // tbPoint1
            // 
            this.tbPoint1.Location = new System.Drawing.Point(304, 226);
            this.tbPoint1.Name = "tbPoint1";
            this.tbPoint1.Size = new System.Drawing.Size(100, 23);
            this.tbPoint1.TabIndex = 1;
            // 
            // tbPoint2
            // 
            this.tbPoint2.Location = new System.Drawing.Point(304, 266);
            this.tbPoint2.Name = "tbPoint2";
            this.tbPoint2.Size = new System.Drawing.Size(100, 23);
            this.tbPoint2.TabIndex = 1;
            // 
            // tbPoint3
            // 
            this.tbPoint3.Location = new System.Drawing.Point(304, 306);
            this.tbPoint3.Name = "tbPoint3";
            this.tbPoint3.Size = new System.Drawing.Size(100, 23);
            this.tbPoint3.TabIndex = 1;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(95, 368);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 2;
            this.btnSubmit.Text = "校准";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(469, 368);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(136, 23);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "清除所有校准数据";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnGetCalibration
            // 
            this.btnGetCalibration.Location = new System.Drawing.Point(241, 368);
            this.btnGetCalibration.Name = "btnGetCalibration";
            this.btnGetCalibration.Size = new System.Drawing.Size(75, 23);
            this.btnGetCalibration.TabIndex = 4;
            this.btnGetCalibration.Text = "获取校准数据信息";
            this.btnGetCalibration.UseVisualStyleBackColor = true;
            this.btnGetCalibration.Click += new System.EventHandler(this.btnGetCalibration_Click);
            // 
            // btnCancelZero
            // 
            this.btnCancelZero.Location = new System.Drawing.Point(632, 368);
            this.btnCancelZero.Name = "btnCancelZero";
            this.btnCancelZero.Size = new System.Drawing.Size(75, 23);
            this.btnCancelZero.TabIndex = 5;
            this.btnCancelZero.Text = "取消清零";
            this.btnCancelZero.UseVisualStyleBackColor = true;
            this.btnCancelZero.Click += new System.EventHandler(this.btnCancelZero_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(64, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 17);
            this.label1.TabIndex = 6;
            this.label1.Text = "数值";
            // 
            // lbValue
            // 
            this.lbValue.AutoSize = true;
            this.lbValue.Location = new System.Drawing.Point(119, 23);
            this.lbValue.Name = "lbValue";
            this.lbValue.Size = new System.Drawing.Size(28, 17);
            this.lbValue.TabIndex = 6;
            this.lbValue.Text = "----";
            // 
            // btn10V
            // 
            this.btn10V.Location = new System.Drawing.Point(469, 23);
            this.btn10V.Name = "btn10V";
            this.btn10V.Size = new System.Drawing.Size(75, 23);
            this.btn10V.TabIndex = 7;
            this.btn10V.Text = "10V";
            this.btn10V.UseVisualStyleBackColor = true;
            this.btn10V.Click += new System.EventHandler(this.btn10V_Click);
            // 
            // btn1V
            // 
            this.btn1V.Location = new System.Drawing.Point(551, 21);
            this.btn1V.Name = "btn1V";
            this.btn1V.Size = new System.Drawing.Size(75, 23);
            this.btn1V.TabIndex = 7;
            this.btn1V.Text = "1V";
            this.btn1V.UseVisualStyleBackColor = true;
            this.btn1V.Click += new System.EventHandler(this.btn1V_Click);
            // 
            // btn22mA
            // 
            this.btn22mA.Location = new System.Drawing.Point(632, 20);
            this.btn22mA.Name = "btn22mA";
            this.btn22mA.Size = new System.Drawing.Size(75, 23);
            this.btn22mA.TabIndex = 7;
            this.btn22mA.Text = "22mA";
            this.btn22mA.UseVisualStyleBackColor = true;
            this.btn22mA.Click += new System.EventHandler(this.btn22mA_Click);
            // 
            // btn22mA24V
            // 
            this.btn22mA24V.Location = new System.Drawing.Point(713, 21);
            this.btn22mA24V.Name = "btn22mA24V";
            this.btn22mA24V.Size = new System.Drawing.Size(75, 23);
            this.btn22mA24V.TabIndex = 7;
            this.btn22mA24V.Text = "22mA&24V";
            this.btn22mA24V.UseVisualStyleBackColor = true;
            this.btn22mA24V.Click += new System.EventHandler(this.btn22mA24V_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(95, 226);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 17);
            this.label3.TabIndex = 8;
            this.label3.Text = "校准点1";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(95, 272);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 17);
            this.label4.TabIndex = 8;
            this.label4.Text = "校准点2";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(95, 306);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(51, 17);
            this.label5.TabIndex = 8;
            this.label5.Text = "校准点3";
            // 
            // ELectricalCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn22mA24V);
            this.Controls.Add(this.btn22mA);
            this.Controls.Add(this.btn1V);
            this.Controls.Add(this.btn10V);
            this.Controls.Add(this.lbValue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancelZero);
            this.Controls.Add(this.btnGetCalibration);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.tbType);
            this.Controls.Add(this.tbPoint3);
            this.Controls.Add(this.tbstandard3);
            this.Controls.Add(this.tbPoint2);
            this.Controls.Add(this.tbstandard2);
            this.Controls.Add(this.tbPoint1);
            this.Controls.Add(this.tbstandard1);
            this.Controls.Add(this.tbItem);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lab1);
            this.Name = "ELectricalCalibrationForm";
            this.Text = "ELectricalCalibration";
            this.Load += new System.EventHandler(this.ELectricalCalibrationForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lab1;
        private Label label2;
        private TextBox tbItem;
        private TextBox tbType;
        private TextBox tbstandard1;
        private TextBox tbstandard2;
        private TextBox tbstandard3;
        private TextBox tbPoint1;
        private TextBox tbPoint2;
        private TextBox tbPoint3;
        private Button btnSubmit;
        private Button btnClear;
        private Button btnGetCalibration;
        private Button btnCancelZero;
        private Label label1;
        private Label lbValue;
        private Button btn10V;
        private Button btn1V;
        private Button btn22mA;
        private Button btn22mA24V;
        private Label label3;
        private Label label4;
        private Label label5;
    }
}
