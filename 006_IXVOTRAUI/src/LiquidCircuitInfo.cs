/*
 * Carries liquid-circuit values as a change-notifying model, with most values held as strings and
 * only the two speed values as float and Viso as bool. Each property with a backing field assigns
 * it through ObservableObject.SetProperty, so listeners are notified only when the value actually
 * changes. PMLUnitText and PMHUnitText are plain auto-properties and raise no notification when
 * assigned.
 */
using CommunityToolkit.Mvvm.ComponentModel;

// ReSharper disable InvalidXmlDocComment

namespace IXVOTRA.UI
{
    /// <summary>
    /// 液路信息数据模型。
    /// </summary>
    public class LiquidCircuitInfo : ObservableObject
    {
        /// <summary>
        /// Most fields are strings, so no numeric range or unit check happens here; whatever text
        /// is assigned is exactly what a listener reads back.
        /// </summary>
        private string _PML;
        private string _PMH;
        private string _Pin;
        private string _Pctl;
        private string _VinL;
        private string _VoutL;
        private string _VinH;
        private string _VoutH;
        /// <summary>
        /// Viso keeps the boolean state while VisoText keeps its own text; setting one does not
        /// update the other.
        /// </summary>
        private bool _Viso;
        private string _VisoText;

        private string _PumpOut;
        private float _PumpRpm;
        private string _PumpCurrent;
        private string _PistonOut;
        private string _PistonPos;
        private float _PistonRpm;
        private string _Ext;
        private string _DRV1;
        private string _DRV2;

        private string _ControlExecutinngProgress;

        public string PML
        {
            get => _PML;
            // SetProperty compares strings by value, so assigning equal text from a new string
            // instance raises nothing.
            set => SetProperty(ref _PML, value);
        }

        /// <summary>
        /// Assigning this after a listener has read it gives that listener no signal, since no
        /// PropertyChanged is raised.
        /// </summary>
        public string PMLUnitText { get; set; }

        public string PMH
        {
            get => _PMH;
            set => SetProperty(ref _PMH, value);
        }

        public string PMHUnitText { get; set; }

        public string Pin
        {
            get => _Pin;
            set => SetProperty(ref _Pin, value);
        }

        public string Pctl
        {
            get => _Pctl;
            set => SetProperty(ref _Pctl, value);
        }

        public string VinL
        {
            get => _VinL;
            set => SetProperty(ref _VinL, value);
        }

        public string VoutL
        {
            get => _VoutL;
            set => SetProperty(ref _VoutL, value);
        }

        public string VinH
        {
            get => _VinH;
            set => SetProperty(ref _VinH, value);
        }

        public string VoutH
        {
            get => _VoutH;
            set => SetProperty(ref _VoutH, value);
        }

        public bool Viso
        {
            get => _Viso;
            set => SetProperty(ref _Viso, value);
        }
        
        public string VisoText
        {
            get => _VisoText;
            set => SetProperty(ref _VisoText, value);
        }
        
        /// <summary>
        /// 泵输出流量。
        /// 单位（L/MIN）。
        /// </summary>
        public string PumpOut
        {
            get => _PumpOut;
            set => SetProperty(ref _PumpOut, value);
        }

        /// <summary>
        /// 泵转速。
        /// 单位（转/分钟）。
        /// </summary>
        public float PumpRpm
        {
            get => _PumpRpm;
            // Example: setting 1500f twice raises one notification; float.Equals also treats NaN
            // as equal to NaN, so repeated NaN values notify only once.
            set => SetProperty(ref _PumpRpm, value);
        }

        /// <summary>
        /// 泵工作电流。
        /// 单位（mA）
        /// </summary>
        public string PumpCurrent
        {
            get => _PumpCurrent;
            set => SetProperty(ref _PumpCurrent, value);
        }

        /// <summary>
        /// 活塞输出流量。
        /// 单位（L/MIN）。
        /// </summary>
        public string PistonOut
        {
            get => _PistonOut;
            set => SetProperty(ref _PistonOut, value);
        }

        /// <summary>
        /// 活塞位置。
        /// 单位（%。）。
        /// </summary>
        public string PistonPos
        {
            get => _PistonPos;
            set => SetProperty(ref _PistonPos, value);
        }

        /// <summary>
        /// 活塞转速。
        /// 单位（转/分钟）。
        /// </summary>
        public float PistonRpm
        {
            get => _PistonRpm;
            set => SetProperty(ref _PistonRpm, value);
        }

        public string Ext
        {
            get => _Ext;
            set => SetProperty(ref _Ext, value);
        }

        public string DRV1
        {
            get => _DRV1;
            set => SetProperty(ref _DRV1, value);
        }

        public string DRV2
        {
            get => _DRV2;
            set => SetProperty(ref _DRV2, value);
        }

        public string ControlExecutinngProgress
        {
            get => _ControlExecutinngProgress;
            // Held as text here, whereas LiveData keeps a property of the same name as an int.
            set => SetProperty(ref _ControlExecutinngProgress, value);
        }
    }
}
