/*
 * Holds the state of one filter entry for data binding: its value, checked, edit and
 * switch-visibility flags, an icon path and a range id, each raising change notification through
 * SetProperty when assigned.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class FilterInfo: ObservableObject
    {
        private string _FilterValue = string.Empty;
        public string FilterValue
        {
            get { return _FilterValue; }
            set { SetProperty(ref _FilterValue, value); }
        }

        /// <summary>
        /// New entries start checked; the other flags start false.
        /// </summary>
        private bool _IsChecked = true;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value); }
        }

        private bool _IsEdit = false;
        public bool IsEdit
        {
            get { return _IsEdit; }
            set { SetProperty(ref _IsEdit, value); }
        }

        private bool _IsShowSwitch = false;
        public bool IsShowSwitch
        {
            get { return _IsShowSwitch; }
            set { SetProperty(ref _IsShowSwitch, value); }
        }

        private string _PMIconSource = string.Empty;
        public string PMIconSource
        {
            get { return _PMIconSource; }
            set { SetProperty(ref _PMIconSource, value); }
        }
        /// <summary>
        /// PMType is an auto-property and, unlike the other members, raises no change notification
        /// when assigned.
        /// </summary>
        public BoardPMType PMType { get; set; }

        private string _RangeId = string.Empty;
        public string RangeId
        {
            get { return _RangeId; }
            set { SetProperty(ref _RangeId, value); }
        }
    }
}
