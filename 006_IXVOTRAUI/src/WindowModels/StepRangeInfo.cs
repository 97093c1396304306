/*
 * A bindable item for one range choice. Only RangeText raises change notifications, while
 * RangeIndex and PMType are plain properties, and ToString returns RangeText so controls without a
 * template show that text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;
using Obdalio.DotNetEx;

namespace IXVOTRA.UI.WindowModels
{
    public class StepRangeInfo : ObservableObject
    {
        public override string ToString()
        {
            return RangeText;
        }

        public int RangeIndex { get; set; }
        private string _RangeText = string.Empty;
        public string RangeText
        {
            get
            {
                return _RangeText;
            }
            set
            {
                SetProperty(ref _RangeText, value);
            }
        }
        public BoardPMType PMType { get; set; }
    }
}
