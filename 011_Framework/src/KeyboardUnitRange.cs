/*
 * Holds a lower and upper bound with a unit symbol and formats them as text such as "(-5~5) dB".
 * The UnitRangDesc getter, RefreshDesc and ToString apply the same rule: the text is empty when
 * either bound is NaN or both are zero. The getter rebuilds the text on every read and never
 * returns the stored field. RefreshDesc assigns through the setter only to raise change
 * notification. JsonIgnore keeps the description out of serialized output.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Framework
{
    /// <summary>
    /// 数据范围，单位
    /// </summary>
    public class KeyboardUnitRange : ObservableObject
    {
        private double _Lower;
        /// <summary>
        /// 数据下限
        /// </summary>
        public double Lower
        {
            get { return _Lower; }
            set { SetProperty(ref _Lower, value); }
        }

        private double _Upper;
        /// <summary>
        /// 数据上限
        /// </summary>
        public double Upper
        {
            get { return _Upper; }
            set { SetProperty(ref _Upper, value); }
        }

        private string _Symbol;
        /// <summary>
        /// 单位
        /// </summary>
        public string Symbol
        {
            get { return _Symbol; }
            set { SetProperty(ref _Symbol, value); }
        }

        private string _UnitRangDesc;
        /// <summary>
        /// 范围描述
        /// </summary>
        [JsonIgnore]
        public string UnitRangDesc
        {
            get
            {
                // Example: Lower 0 and Upper 0 give an empty string; Lower -5, Upper 5 and Symbol
                // "dB" give "(-5~5) dB". ToString() formats the numbers with the current culture.
                if (double.IsNaN(Lower) || double.IsNaN(Upper) || (Lower == Upper && Lower == 0))
                {
                    return string.Empty;
                }
                else
                {
                    return "(" + Lower.ToString() + "~" + Upper.ToString() + ") " + this.Symbol;
                }
            }
            set
            {
                SetProperty(ref _UnitRangDesc, value);
            }
        }

        /// <summary>
        /// The Lower, Upper and Symbol setters notify only under their own names, so callers run
        /// this after editing them to make bound views re-read UnitRangDesc. SetProperty stays
        /// silent if the new text equals the last stored one.
        /// </summary>
        public void RefreshDesc()
        {
            if (double.IsNaN(Lower) || double.IsNaN(Upper) || (Lower == Upper && Lower == 0))
            {
                UnitRangDesc = string.Empty;
            }
            else
            {
                UnitRangDesc = "(" + Lower.ToString() + "~" + Upper.ToString() + ") " + this.Symbol;
            }
        }

        public override string ToString()
        {
            if (double.IsNaN(Lower) || double.IsNaN(Upper) || (Lower == Upper && Lower == 0))
            {
                return string.Empty;
            }
            else
            {
                return "(" + Lower.ToString() + "~" + Upper.ToString() + ") " + this.Symbol;
            }
        }
    }
}
