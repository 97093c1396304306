namespace IXVOTRA.BLL.Test
{
    partial class FrontDoorForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.txtProgress = new System.Windows.Forms.TextBox();
            this.txtStage = new System.Windows.Forms.TextBox();
            this.txtIsOpen = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtIsCheckOpen = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtOpenWaitingSecond = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(82, 180);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 17);
            this.label3.TabIndex = 17;
            this.label3.Text = "Progress:";
            // 
            // txtProgress
            // 
            this.txtProgress.Location = new System.Drawing.Point(167, 174);
            this.txtProgress.Name = "txtProgress";
            this.txtProgress.ReadOnly = true;
            this.txtProgress.Size = new System.Drawing.Size(177, 23);
            this.txtProgress.TabIndex = 14;
            // 
            // txtStage
            // 
            this.txtStage.Location = new System.Drawing.Point(167, 132);
            this.txtStage.Name = "txtStage";
            this.txtStage.ReadOnly = true;
            this.txtStage.Size = new System.Drawing.Size(177, 23);
            this.txtStage.TabIndex = 15;
            // 
            // txtIsOpen
            // 
            this.txtIsOpen.Location = new System.Drawing.Point(167, 94);
            this.txtIsOpen.Name = "txtIsOpen";
            this.txtIsOpen.ReadOnly = true;
            this.txtIsOpen.Size = new System.Drawing.Size(177, 23);
            this.txtIsOpen.TabIndex = 16;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(57, 138);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 17);
            this.label2.TabIndex = 12;
            this.label2.Text = "ExecuteStage:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(92, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 17);
            this.label4.TabIndex = 13;
            this.label4.Text = "IsOpen:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(49, 218);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 17);
            this.label1.TabIndex = 18;
            this.label1.Text = "IsCheckOpen:";
            // 
            // txtIsCheckOpen
            // 
            this.txtIsCheckOpen.Location = new System.Drawing.Point(167, 215);
            this.txtIsCheckOpen.Name = "txtIsCheckOpen";
            this.txtIsCheckOpen.ReadOnly = true;
            this.txtIsCheckOpen.Size = new System.Drawing.Size(177, 23);
            this.txtIsCheckOpen.TabIndex = 14;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(125, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(192, 23);
            this.button1.TabIndex = 19;
            this.button1.Text = "breakOpenedWaiting";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 57);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(138, 17);
            this.label5.TabIndex = 20;
            this.label5.Text = "OpendWaitingSecond:";
            // 
            // txtOpenWaitingSecond
            // 
            this.txtOpenWaitingSecond.Location = new System.Drawing.Point(167, 54);
            this.txtOpenWaitingSecond.Name = "txtOpenWaitingSecond";
            this.txtOpenWaitingSecond.ReadOnly = true;
            this.txtOpenWaitingSecond.Size = new System.Drawing.Size(177, 23);
            this.txtOpenWaitingSecond.TabIndex = 21;
            // 
            // FrontDoorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(421, 266);
            this.Controls.Add(this.txtOpenWaitingSecond);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtIsCheckOpen);
            this.Controls.Add(this.txtProgress);
            this.Controls.Add(this.txtStage);
            this.Controls.Add(this.txtIsOpen);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Name = "FrontDoorForm";
            this.Text = "FrontDoorForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrontDoorForm_FormClosed);
            this.Load += new System.EventHandler(this.FrontDoorForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtProgress;
        private System.Windows.Forms.TextBox txtStage;
        private System.Windows.Forms.TextBox txtIsOpen;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtIsCheckOpen;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtOpenWaitingSecond;
    }
}
