/*
 * A window showing a read-only grid bound to a table from LiquidControlDataTable, refreshed from
 * LiquidControlBoard.Instance.Livedata about three times a second. The constructor builds and
 * styles the grid, then starts a task that creates a static timer shared by every instance. Timer
 * callbacks run on a pool thread and marshal onto the grid's UI thread before updating rows. Only
 * the instance that created the timer disposes it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.Liquid;
using IXVOTRA.Common;
using IXVOTRA.Platform;

namespace IXVOTRA.BLL
{
    public class MainForm : Form
    {
        /// <summary>
        /// Static, so a second form finds it non-null, creates no timer of its own and leaves
        /// _OwnsUpdatingTimer false.
        /// </summary>
        static System.Threading.Timer _UpdatingTimer;
        private System.Windows.Forms.Button btnDebug;
        private System.Windows.Forms.DataGridView dgvData;
        Task _InitializingTask = null;
        private bool _OwnsUpdatingTimer = false;

        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeComponent();

            InitializeGridView();

            _InitializingTask = new Task(InitializeProc);
            _InitializingTask.Start();
        }

        private void InitializeGridView()
        {
            dgvData.RowStateChanged += DgvData_RowStateChanged;
            // The handler is attached before binding so rows created by the data source also get
            // numbered.
            dgvData.DataSource = LiquidControlDataTable.NewDataTable();

            dgvData.BackgroundColor = Color.White;
            dgvData.ShowCellToolTips = true;
            dgvData.ScrollBars = ScrollBars.Both;

            var headerStyle = new DataGridViewCellStyle();
            headerStyle.Font = new Font("Arial Unicode", 14f, FontStyle.Bold);
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvData.ColumnHeadersDefaultCellStyle = headerStyle;

            dgvData.ColumnHeadersHeight = 40;
            // Widths are set only when the table has at least three columns; otherwise defaults
            // stay.
            if (dgvData.Columns.Count >= 3)
            {
                dgvData.Columns[0].Width = 150;
                dgvData.Columns[1].Width = 150;
                dgvData.Columns[2].Width = 140;
            }
            dgvData.AlternatingRowsDefaultCellStyle.BackColor = Color.LightGray;
            dgvData.DefaultCellStyle.Font = new Font("Arial Unicode", 12, FontStyle.Bold);

            dgvData.RowTemplate.Height = 30;
        }

        private void DgvData_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // One-based row number: the row at index 0 shows "1".
            e.Row.HeaderCell.Value = $"{e.Row.Index + 1}";
        }

        private void InitializeProc()
        {
            Task.Delay(1000);

            //数据表格
            if (_UpdatingTimer == null)
            {
                // First tick after 1000 ms, then every 330 ms.
                _UpdatingTimer = new System.Threading.Timer(UpdatingTask, null, 1000, 330);
                _OwnsUpdatingTimer = true;
            }
        }

        private void UpdatingTask(object state)
        {
            // Invoke blocks the timer thread until the UI thread has run UpdatingData.
            if (dgvData.InvokeRequired)
            {
                dgvData.Invoke(new Action(UpdatingData));
            }
            else
            {
                UpdatingData();
            }
        }

        private void UpdatingData()
        {
            DataTable table = dgvData.DataSource as DataTable;
            // Nothing is updated if the data source is not a DataTable.
            if (table == null) return;
            LiquidControlDataTable.UpdateDataRows(table, LiquidControlBoard.Instance.Livedata);
        }

        #region Events
        private void btnDebug_Click(object sender, EventArgs e)
        {
            PlatformManager.PowerOnController();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only the owning form disposes the shared timer and clears it, so a later form can
            // create a new one.
            if (disposing && _OwnsUpdatingTimer && _UpdatingTimer != null)
            {
                _UpdatingTimer.Dispose();
                _UpdatingTimer = null;
                _OwnsUpdatingTimer = false;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.btnDebug = new System.Windows.Forms.Button();
            this.dgvData = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDebug
            // 
            this.btnDebug.Location = new System.Drawing.Point(694, 67);
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.Size = new System.Drawing.Size(152, 63);
            this.btnDebug.TabIndex = 1;
            this.btnDebug.Text = "Debug";
            this.btnDebug.UseVisualStyleBackColor = true;
            this.btnDebug.Click += new System.EventHandler(this.btnDebug_Click);
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvData.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvData.Location = new System.Drawing.Point(-2, 0);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            this.dgvData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.dgvData.RowTemplate.Height = 25;
            this.dgvData.Size = new System.Drawing.Size(582, 663);
            this.dgvData.TabIndex = 2;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1104, 661);
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.btnDebug);
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
