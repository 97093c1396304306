/*
 * Bindable record of one maintenance entry, holding a name, brief text, date and content strings
 * and a creation time, each raising change notifications through ObservableObject. Data contract
 * attributes mark which of these are serialized, while the selection flag and icon key are kept
 * only for the display.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Runtime.Serialization;
using System.Security.AccessControl;

namespace IXVOTRA.UI.ViewModels
{
    [DataContract]
    public class MaintenanceInformation: ObservableObject
    {
        /// <summary>
        /// Selection state for the view; it carries no DataMember, so it is left out of serialized
        /// data.
        /// </summary>
        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        private string _name;

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _maintenanceInformation;

        [DataMember]
        public string BriefInformation
        {
            get { return _maintenanceInformation; }
            set { SetProperty(ref _maintenanceInformation, value); }
        }

        private string _maintenanceDate;

        [DataMember]
        public string MaintenanceDate
        {
            get { return _maintenanceDate; }
            set { SetProperty(ref _maintenanceDate, value); }
        }

        private string _maintenanceContent;

        [DataMember]
        public string MaintenanceContent
        {
            get { return _maintenanceContent; }
            set { SetProperty(ref _maintenanceContent, value); }
        }

        private DateTime _CreateTime;
        [DataMember]
        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { SetProperty(ref _CreateTime, value); }
        }

        private string _IconPath;
        public string IconPath
        {
            get { return _IconPath; }
            set { SetProperty(ref _IconPath, value); }
        }

        /// <summary>
        /// The first argument fills BriefInformation, not Name, so callers must keep this order;
        /// IconPath is set to a fixed drawing resource key.
        /// </summary>
        public MaintenanceInformation(string maintenanceInformation, string name,string maintenanceDate, string maintenanceContent, DateTime creatTime)
        {           
            Name = name;
            BriefInformation = maintenanceInformation;
            MaintenanceDate = maintenanceDate;
            MaintenanceContent = maintenanceContent;
            CreateTime = creatTime;
            IconPath = "about_iconDrawingImage";
        }

        /// <summary>
        /// Leaves BriefInformation, MaintenanceDate and MaintenanceContent null; only the name,
        /// creation time and icon key are set.
        /// </summary>
        public MaintenanceInformation(string name, DateTime creatTime)
        {
            Name = name;  
            CreateTime = creatTime;       
            IconPath = "about_iconDrawingImage";
        }
    }
}
