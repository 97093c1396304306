/*
 * Runs a supply source test and shows the live S1 reading together with a warning text. The
 * constructor starts the test through ControllerAPI and subscribes ReceiveLiveData to
 * LiveDataReceived, and each live data message updates the reading and compares it with two
 * limits. Passing the test upper limit ends the test: the handler unsubscribes itself and asks the
 * controller to vent. Passing only the recommended limit just shows a warning. ReDetectionCommand
 * starts the test and subscribes again, and leaving the screen unsubscribes and puts the
 * controller back into measuring mode.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using System;

namespace IXVOTRA.UI.ViewModels
{
    public class SupplyDetectionViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Last S1 value seen. It keeps its old value when a message has no S1 entry, and the limit
        /// checks use it either way.
        /// </summary>
        private double _S1Value = 0;
        

        private ExtendInfo _SupplyInfo = new ExtendInfo();
        public ExtendInfo SupplyInfo
        {
            get { return _SupplyInfo; }
            set
            {
                SetProperty(ref _SupplyInfo, value);
            }
        }



        private bool _IsOverUpperLimit = false;
        public bool IsOverUpperLimit
        {
            get { return _IsOverUpperLimit; }
            set
            {
                SetProperty(ref _IsOverUpperLimit, value);
            }
        }

        private string _OverLimitText =string.Empty;
        public string OverLimitText
        {
            get { return _OverLimitText; }
            set
            {
                SetProperty(ref _OverLimitText, value);
            }
        }

        public IRelayCommand ReDetectionCommand { get; private set; }

        public SupplyDetectionViewModel()
        {
            ReDetectionCommand = new RelayCommand(ReDetection);
            NngClient.API.ControllerAPI.SupplySourceStateTest();
            NngClient.API.ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void ReceiveLiveData(NngClient.Model.LiveData liveData)
        {
            //电源实时数据更新
            if (liveData.RealTimeInfo != null)
            {
                for (int i = 0; i < liveData.RealTimeInfo.Count; i++)
                {
                    // Only the first S1 entry is used. The colour compares the value with the
                    // recommended limit, and a NaN limit makes that comparison false.
                    if (liveData.RealTimeInfo[i].Type == Common.Enum.ExtendInfoType.S1)
                    {
                        _S1Value = liveData.RealTimeInfo[i].Value;
                        SupplyInfo.Value = liveData.RealTimeInfo[i].ValueText;
                        SupplyInfo.Unit = liveData.RealTimeInfo[i].UnitText;
                        SupplyInfo.ValueColor = _S1Value > liveData.SupplySourceUpperLimit ? "#FF0000" : "#0053DE";
                        break;
                    }
                }
            }
            //超过电源源测试上限,结束测试
            if (!double.IsNaN(liveData.SupplySourceTestUpperLimit) && _S1Value > liveData.SupplySourceTestUpperLimit)
            {
                IsOverUpperLimit = true;
                LanguageResource language = LanguageHelper.LanguageResource;
                OverLimitText = string.Format(language["LAN_SupplyOverLimitTip"], liveData.SupplySourceUpperLimit.ToString() + liveData.UnitName);
                NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                NngClient.API.ControllerAPI.VentSupplySourceTestPressure();
            }
            //超过供气源推荐上限,继续测试
            else if (!double.IsNaN(liveData.SupplySourceUpperLimit) && _S1Value > liveData.SupplySourceUpperLimit)
            {
                IsOverUpperLimit = false;
                LanguageResource language = LanguageHelper.LanguageResource;
                //仪表超过供气源推荐上限{0}
                OverLimitText = string.Format(language["LAN_SupplyOverRecommendLimitTip"], liveData.SupplySourceUpperLimit.ToString() + liveData.UnitName);
            }
            //继续测试
            else
            {
                IsOverUpperLimit = false;
                OverLimitText = string.Empty;
            }
        }

        /// <summary>
        /// Unsubscribes before SetMeasure, so no further live data reaches this view model.
        /// </summary>
        private void StopDetection()
        {
          NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            //关闭供气源(恢复测量模式)
            NngClient.API.ControllerAPI.SetMeasure();
        }


        /// <summary>
        /// Restarts the test and resubscribes; the resubscription is needed after the over-limit
        /// branch has removed the handler.
        /// </summary>
        private void ReDetection()
        {
            NngClient.API.ControllerAPI.SupplySourceStateTest();
            NngClient.API.ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }


        public override void GoBack()
        {
            StopDetection();
            base.GoBack();
        }

        public override void GoHomepage()
        {


            StopDetection();
            base.GoHomepage();
        }
    }
}
