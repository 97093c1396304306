/*
 * Test window that polls the FrontDoorManager singleton and the front door check setting every 500
 * ms on a long-running task. It copies the values into read-only boxes. The loop runs from Load
 * until FormClosed cancels the shared token, and the button asks the manager to break its opened
 * wait.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.ConfigCenter;
using System;
using System.Threading;
using System.Windows.Forms;

namespace IXVOTRA.BLL.Test
{
    public partial class FrontDoorForm : Form
    {
        /// <summary>
        /// Shared by the polling loop and FormClosed; the loop disposes and nulls it on exit, which
        /// is why Cancel is called through ?.
        /// </summary>
        CancellationTokenSource tokenSource = new CancellationTokenSource();
        public FrontDoorForm()
        {
            InitializeComponent();
        }

        private void FrontDoorForm_Load(object sender, EventArgs e)
        {
            var tsk = new System.Threading.Tasks.Task(this.ExecuteTask, tokenSource.Token, System.Threading.Tasks.TaskCreationOptions.LongRunning);
            tsk.Start();
        }

        void ExecuteTask()
        {
            while (tokenSource.IsCancellationRequested == false)
            {
                // Invoke waits for the UI thread to run the update, so the controls are never
                // touched from the background thread.
                this.Invoke(new Action(() =>
                {

                    txtOpenWaitingSecond.Text = FrontDoorManager.Instance.OpenWaitingSeconds.ToString();
                    txtIsOpen.Text = FrontDoorManager.Instance.IsFrontDoorOpened.ToString();
                    txtStage.Text = FrontDoorManager.Instance.ExecuteStage.ToString();
                    txtProgress.Text = FrontDoorManager.Instance.Progress.ToString();
                    txtIsCheckOpen.Text = MfrConfigManager.GetCommonBoardFeatureConfig().CheckFrontDoorEnable.ToString();
                }));
                Thread.Sleep(500);
            }

            tokenSource.Dispose();
            tokenSource = null;
        }

        private void FrontDoorForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            tokenSource?.Cancel();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            FrontDoorManager.Instance.BreakOpenedWaiting();
        }
    }
}
