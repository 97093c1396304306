/*
 * Bindable entry describing one unit with its id, sort order, state flags, unit text, colors and
 * tag. Each setter calls SetProperty, which raises a change notification only when the new value
 * differs from the stored one.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IXVOTRA.UI
{
    public class UnitDataInfo : ObservableObject
    {
        /// <summary>
        /// Starts at 0 until assigned; the class does not check it for uniqueness.
        /// </summary>
        private int _Id;
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                SetProperty(ref _Id, value);
            }
        }

        /// <summary>
        /// Starts at 0; nothing in this class re-sorts entries when it changes.
        /// </summary>
        private int _SortIndex;
        public int SortIndex
        {
            get
            {
                return this._SortIndex;
            }
            set
            {
                SetProperty(ref _SortIndex, value);
            }
        }

        /// <summary>
        /// The custom, checked and enabled flags all start false.
        /// </summary>
        private bool _IsCustom = false;
        public bool IsCustom
        {
            get
            {
                return this._IsCustom;
            }
            set
            {
                SetProperty(ref _IsCustom, value);
            }
        }

        private bool _IsChecked = false;
        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                SetProperty(ref _IsChecked, value);
            }
        }

        private bool _IsEnabled = false;
        public bool IsEnabled
        {
            get
            {
                return this._IsEnabled;
            }
            set
            {
                SetProperty(ref _IsEnabled, value);
            }
        }

        /// <summary>
        /// No initializer, so Unit is null until assigned, unlike Tag, which starts as an empty
        /// string.
        /// </summary>
        private string _Unit;
        public string Unit
        {
            get
            {
                return this._Unit;
            }
            set
            {
                SetProperty(ref _Unit, value);
            }
        }

        /// <summary>
        /// Kept as a "#RRGGBB" string rather than a brush, so bindings must convert it.
        /// </summary>
        private string _Color = "#333333";
        public string Color
        {
            get
            {
                return this._Color;
            }
            set
            {
                SetProperty(ref _Color, value);
            }
        }
        private string _Tag = string.Empty;
        public string Tag
        {
            get
            {
                return this._Tag;
            }
            set
            {
                SetProperty(ref _Tag, value);
            }
        }

        /// <summary>
        /// Starts with the same hex string as Color but is stored and notified separately.
        /// </summary>
        private string _IndexColor = "#333333";
        public string IndexColor
        {
            get
            {
                return this._IndexColor;
            }
            set
            {
                SetProperty(ref _IndexColor, value);
            }
        }
    }
}
