/*
 * Shows the power-on self-test screen. After loading, the window forces itself to the foreground
 * and starts a background loop that polls SystemAPI for progress every 500 ms. The loop marshals
 * each poll to the UI thread. Once progress reaches 100, it may first ask for product
 * authorization, then cancels the shared token and opens MainWindow modally. A looping loading
 * video plays meanwhile.
 */
using Microsoft.VisualBasic;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using Obdalio.OS.Native;
using static Obdalio.OS.Native.NativeMethods;

namespace IXVOTRA.UI
{
    /// <summary>
    /// SelfTestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelfTestWindow : Window
    {
        /// <summary>
        /// Registered as a dependency property so the XAML can bind to the progress value; it
        /// defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty SelfTestProgressProperty = DependencyProperty.Register("SelfTestProgress", typeof(double), typeof(SelfTestWindow), new PropertyMetadata(0.0));
        public double SelfTestProgress
        {
            get { return (double)GetValue(SelfTestProgressProperty); }
            set { SetValue(SelfTestProgressProperty, value); }
        }
        /// <summary>
        /// Shared by the polling loop and its UI callback; cancelling it makes the loop return at
        /// its next check.
        /// </summary>
        CancellationTokenSource _SelfTestCancelTokenSource = new CancellationTokenSource();
        public SelfTestWindow()
        {
            InitializeComponent();
            this.Loaded += SelfTestWindow_Loaded;
        }
        private void SelfTestWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wih = new WindowInteropHelper(this);
            // The window handle exists only once the window has loaded, which is why this runs
            // here and not in the constructor.
            NativeMethods.ForceForegroundWindow(wih.Handle);


            Task.Run(() =>
            {
                // Waits one second before the first poll, then 500 ms between polls.
                Thread.Sleep(1000);
                while (true)
                {
                    if (_SelfTestCancelTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                    Thread.Sleep(500);

                    // Invoke is synchronous, so the loop blocks while MainWindow.ShowDialog runs;
                    // after that dialog closes, the loop sees the cancellation and returns.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SelfTestProgress = SystemAPI.GetPowerOnSeflTestProgress();
                        if (SelfTestProgress >= 100)
                        {
                            NngAuthorizationInfo? info = SystemAPI.ReadAuthorizationInfo();
                            // When authorization needs a prompt, the main window opens only if the
                            // dialog returns true; otherwise nothing is cancelled, so the next
                            // poll finds progress still at or above 100 and prompts again.
                            if (info != null && info.isNeedPrompt)
                            {
                                NngAuthorizationInfo am = SystemAPI.ReadAuthorizationInfo();
                                ProductAuthorizationWindow win = new ProductAuthorizationWindow(am);
                                bool? result = win.ShowDialog();
                                if (result.HasValue && result.Value)
                                {
                                    win.Close();
                                    _SelfTestCancelTokenSource.Cancel();
                                    MainWindow mainWindow = new MainWindow(this);
                                    mainWindow.ShowDialog();
                                }
                            }
                            else
                            {
                                // No prompt is needed, so the loop stops and the main window opens
                                // directly, with this window passed in.
                                _SelfTestCancelTokenSource.Cancel();
                                MainWindow mainWindow = new MainWindow(this);
                                mainWindow.ShowDialog();
                            }
                        }
                    });
                }
            });
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // 使视频从起始位置重播
            mediaLoading.Position = new System.TimeSpan(0, 0, 1);
        }
    }
}
