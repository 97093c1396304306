/*
 * One editable calibration point: an integer ID and its value kept as text, both set through
 * SetProperty.
 */
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class CalEditPoint : WindowViewModelBase
    {
        public string Value { get { return _Value; } set { SetProperty(ref _Value, value); } }
        public int ID { get { return _ID; } set { SetProperty(ref _ID, value); } }
        private string _Value;
        private int _ID;
    }
}
