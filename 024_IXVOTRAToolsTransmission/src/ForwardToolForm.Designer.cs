namespace IXVOTRA.Tools.Transmission
{
    partial class ForwardToolForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label11 = new System.Windows.Forms.Label();
            txtTcpPort = new System.Windows.Forms.TextBox();
            btnStart = new System.Windows.Forms.Button();
            btnStop = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            label2 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            tbxIPList = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            btnExit = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Microsoft YaHei UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label11.Location = new System.Drawing.Point(40, 16);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(75, 28);
            label11.TabIndex = 2;
            label11.Text = "端口号";
            // 
            // txtTcpPort
            // 
            txtTcpPort.Enabled = false;
            txtTcpPort.Font = new System.Drawing.Font("Microsoft YaHei UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            txtTcpPort.Location = new System.Drawing.Point(124, 13);
            txtTcpPort.Name = "txtTcpPort";
            txtTcpPort.Size = new System.Drawing.Size(96, 34);
            txtTcpPort.TabIndex = 1;
            txtTcpPort.Text = "8001";
            // 
            // btnStart
            // 
            btnStart.Location = new System.Drawing.Point(40, 240);
            btnStart.Name = "btnStart";
            btnStart.Size = new System.Drawing.Size(180, 50);
            btnStart.TabIndex = 0;
            btnStart.Text = "开始";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStar_Click;
            // 
            // btnStop
            // 
            btnStop.Location = new System.Drawing.Point(244, 240);
            btnStop.Name = "btnStop";
            btnStop.Size = new System.Drawing.Size(180, 50);
            btnStop.TabIndex = 0;
            btnStop.Text = "停止";
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += btnStop_Click;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(0, 83, 222);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(label12);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(1280, 80);
            panel1.TabIndex = 2;
            // 
            // label2
            // 
            label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(1209, 46);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(13, 17);
            label2.TabIndex = 1;
            label2.Text = "_";
            label2.Click += label2_Click;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new System.Drawing.Font("Microsoft YaHei UI", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label12.ForeColor = System.Drawing.Color.White;
            label12.Location = new System.Drawing.Point(560, 17);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(160, 46);
            label12.TabIndex = 0;
            label12.Text = "转发工具";
            // 
            // panel2
            // 
            panel2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            panel2.Controls.Add(tbxIPList);
            panel2.Controls.Add(label1);
            panel2.Controls.Add(label11);
            panel2.Controls.Add(txtTcpPort);
            panel2.Controls.Add(btnStop);
            panel2.Controls.Add(btnStart);
            panel2.Location = new System.Drawing.Point(390, 250);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(500, 300);
            panel2.TabIndex = 3;
            // 
            // tbxIPList
            // 
            tbxIPList.Enabled = false;
            tbxIPList.Font = new System.Drawing.Font("Microsoft YaHei UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tbxIPList.Location = new System.Drawing.Point(124, 67);
            tbxIPList.Multiline = true;
            tbxIPList.Name = "tbxIPList";
            tbxIPList.Size = new System.Drawing.Size(300, 150);
            tbxIPList.TabIndex = 4;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft YaHei UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            label1.Location = new System.Drawing.Point(42, 70);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(73, 28);
            label1.TabIndex = 3;
            label1.Text = "IP列表";
            // 
            // btnExit
            // 
            btnExit.Anchor = System.Windows.Forms.AnchorStyles.Top;
            btnExit.BackColor = System.Drawing.Color.FromArgb(0, 95, 255);
            btnExit.Font = new System.Drawing.Font("Microsoft YaHei UI", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnExit.ForeColor = System.Drawing.Color.White;
            btnExit.Location = new System.Drawing.Point(440, 600);
            btnExit.Name = "btnExit";
            btnExit.Size = new System.Drawing.Size(400, 80);
            btnExit.TabIndex = 4;
            btnExit.Text = "退出";
            btnExit.UseVisualStyleBackColor = false;
            btnExit.Click += btnExit_Click;
            // 
            // ForwardToolForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1280, 800);
            Controls.Add(btnExit);
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ForwardToolForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "转发";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            Load += ForwardToolForm_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtTcpPort;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxIPList;
        private System.Windows.Forms.Label label2;
    }
}
