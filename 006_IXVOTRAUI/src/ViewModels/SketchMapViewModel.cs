/*
 * Holds bindable state for a sketch map page: a title, an ExpansionInterfaceMode starting at
 * Unknown, an integer status starting at 0 and a click command. Each setter raises change
 * notification through SetProperty.
 */
using System;
using IXVOTRA.UI.MasterStyle;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class SketchMapViewModel : WindowViewModelBase
    {      
        #region String

        private string _Title = string.Empty;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value, nameof(Title)); }
        }

        #endregion

        #region Object

        private ExpansionInterfaceMode _ExpansionInterfaceMode = ExpansionInterfaceMode.Unknown;
        public ExpansionInterfaceMode ExpansionInterfaceMode
        {
            get { return _ExpansionInterfaceMode; }
            set { SetProperty(ref _ExpansionInterfaceMode, value, nameof(ExpansionInterfaceMode)); }
        }

        /// <summary>
        /// A plain int; nothing in this class limits its range.
        /// </summary>
        private int _CurrentStatus = 0;
        public int CurrentStatus
        {
            get { return _CurrentStatus; }
            set { SetProperty(ref _CurrentStatus, value, nameof(CurrentStatus)); }
        }

        #endregion

        #region Command

        public ICommand ClickCommand { get; private set; }

        #endregion
    }
}
