/*
 * Backs the vent countdown window. Live data updates the pressure text and, while the door stage
 * is OpenWaiting, the remaining seconds. VentImmediatelyCommand asks SystemAPI to end the wait
 * early. The countdown comes from the controller, not from a local timer.
 */
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.Model;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using AutoMapper;
using IXVOTRA.DataCenter;

namespace Framework
{
    /// <summary>
    /// 泄压倒计时视图模型
    /// </summary>
    public class VentCountdownViewModel : WindowViewModelMainBase
    {
        #region 属性

        /// <summary>
        /// 实时压力
        /// </summary>
        private string _RealTimePressure = string.Empty;
        public string RealTimePressure
        {
            get { return _RealTimePressure; }
            set { SetProperty(ref _RealTimePressure, value); }
        }

        /// <summary>
        /// 前门状态
        /// </summary>
        private FrontDoorExecuteStage _CurrentFrontDoorState = FrontDoorExecuteStage.None;
        public FrontDoorExecuteStage CurrentFrontDoorState
        {
            get { return _CurrentFrontDoorState; }
            set { SetProperty(ref _CurrentFrontDoorState, value); }
        }

        /// <summary>
        /// 等待秒数
        /// </summary>
        private int _WaitingSeconds = 10;
        /// <summary>
        /// Shows 10 until the first update in the OpenWaiting stage replaces it. In other stages
        /// the last value stays.
        /// </summary>
        public int WaitingSeconds
        {
            get { return _WaitingSeconds; }
            set { SetProperty(ref _WaitingSeconds, value); }
        }

        #endregion

        #region 命令

        public IRelayCommand VentImmediatelyCommand { get; private set; }

        #endregion

        public VentCountdownViewModel()
        {
            VentImmediatelyCommand = new RelayCommand(VentImmediately);
            // Subscribes at construction and unsubscribes when the window closes.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// 立即泄压
        /// </summary>
        public void VentImmediately()
        {
            // Sends only the break request. It does not close the window or change WaitingSeconds
            // itself.
            SystemAPI.BreakOpenedWaiting();
        }

        /// <summary>
        /// 接收实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        {
            // Formats the pressure the same way as the other front-door views: value text, a
            // space, then the unit text.
            RealTimePressure = liveData.ValueText + " " + liveData.UnitText;
            if(liveData.FrontDoorExecuteStage == FrontDoorExecuteStage.OpenWaiting)
            {
                WaitingSeconds = liveData.FrontDoorOpenWaitingSeconds;
            }
        }

        public override void OnClosed(System.EventArgs e)
        {
            // This is the only place the handler is removed, so it stays attached until the window
            // closes.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
        }
    }
}
