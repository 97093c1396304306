using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.DataCenter.Data.DB;
using Obdalio.DotNetEx;
using System.Linq;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// One entry of the accuracy list, in percent of span; a custom entry with no value is NaN.
    /// </summary>
    public class PressureSwitchAccuracyModel : ObservableObject
    {
        public PressureSwitchAccuracyModel(double accuracy, bool isCustom)
        {
            _Accuracy = accuracy;
            IsCustom = isCustom;
        }

        private double _Accuracy;
        public double Accuracy
        {
            get => _Accuracy;
            set
            {
                if (SetProperty(ref _Accuracy, value))
                    OnPropertyChanged(nameof(AccuracyStr));
            }
        }

        public string AccuracyStr => double.IsNaN(Accuracy) ? string.Empty : XConvert.ToString(Accuracy, 3, OptTrimRight.True);

        public bool IsCustom { get; }
    }

    /// <summary>
    /// The user's own accuracy slots, kept in the user configuration.
    /// </summary>
    public class PressureSwitchCustomAccuracy
    {
        private const string CUSTOM_ACCURACY_KEY = "PressureSwitchCustomAccuracy";
        private const int CUSTOM_ACCURACY_COUNT = 3;

        public double[] CustomAccuracies { get; set; } = Enumerable.Repeat(double.NaN, CUSTOM_ACCURACY_COUNT).ToArray();

        public static PressureSwitchCustomAccuracy Load()
        {
            return DBUserConfig.GetByKey_Json<PressureSwitchCustomAccuracy>(CUSTOM_ACCURACY_KEY) ?? new PressureSwitchCustomAccuracy();
        }

        public bool Save()
        {
            return DBUserConfig.UpdateOrInsert_Json(CUSTOM_ACCURACY_KEY, this);
        }
    }

    /// <summary>
    /// 压力开关测试常量
    /// </summary>
    public static class PressureSwitchConstant
    {
        /// <summary>
        /// The fixed accuracy choices, in percent of span (the usual accuracy classes).
        /// </summary>
        public static readonly double[] PRESSURE_SWITCH__ACCURACIES = { 0.1, 0.16, 0.25, 0.4, 0.6, 1, 1.6, 2.5, 4 };
    }
}
