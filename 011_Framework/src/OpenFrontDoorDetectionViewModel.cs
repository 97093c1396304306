/*
 * Backs the window shown while the front door opens. It keeps a live pressure string and the
 * door-opening progress, both taken from controller live data, plus a door stage that callers set
 * through SetFrontDoorState. The live-data handler is attached in the constructor and detached in
 * OnClosed.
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
using Newtonsoft.Json;
using IXVOTRA.NngClient;

namespace Framework
{
    /// <summary>
    /// 开前门检测viewmodel
    /// </summary>
    public class OpenFrontDoorDetectionViewModel : WindowViewModelMainBase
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
        /// 当前前门状态
        /// </summary>
        private FrontDoorExecuteStage _CurrentFrontDoorState = FrontDoorExecuteStage.None;
        public FrontDoorExecuteStage CurrentFrontDoorState
        {
            get { return _CurrentFrontDoorState; }
            set { SetProperty(ref _CurrentFrontDoorState, value); }
        }

        /// <summary>
        /// 前门开启进度
        /// </summary>
        private int _FrontDoorProgress = 0;
        public int FrontDoorProgress
        {
            get { return _FrontDoorProgress; }
            set { SetProperty(ref _FrontDoorProgress, value); }
        }

        #endregion

        /// <summary>
        /// Subscribes at construction and unsubscribes when the window closes.
        /// </summary>
        public OpenFrontDoorDetectionViewModel()
        {
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// 设置前门状态
        /// </summary>
        /// <param name="curState"></param>
        public void SetFrontDoorState(FrontDoorExecuteStage curState)
        {
            // The handler is removed before the stage is set and added again after it, so live
            // updates resume once the new stage is in place.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            CurrentFrontDoorState = curState;
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        #region 接收实时数据

        /// <summary>
        /// 接收实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        {
            // Pressure is shown as the value text, a space, then the unit text; for example
            // "101.3" and "kPa" give "101.3 kPa". The progress is copied as given, with no range
            // check.
            RealTimePressure = liveData.ValueText + " " + liveData.UnitText;
            FrontDoorProgress = liveData.FrontDoorProgress;
        }

        #endregion

        public override void OnClosed(System.EventArgs e)
        {
            // Removing the handler here stops pressure and progress updates once the window has
            // closed.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
        }
    }
}
