/*
 * Holds the fields of one log record for display and search. The properties are plain
 * auto-properties, so changing one after the item is shown raises no change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IXVOTRA.UI.ViewModels
{
    public class LogStorageViewModel: ObservableObject
    {
        public string LogTime
        {
            get;
            set;
        }
        public string LogType
        {
            get;
            set;
        }
        public string ComputerInfo
        {
            get;
            set;
        }
        public string ProcessInfo
        {
            get;
            set;
        }
        public string ThreadInfo
        {
            get;
            set;
        }
        public string MyProperty
        {
            get;
            set;
        }
        public string StackTrace
        {
            get;
            set;
        }
        public string CallSite
        {
            get;
            set;
        }
        public string Content
        {
            get;
            set;
        }
        /// <summary>
        /// The full text of the record, which Search matches its terms against.
        /// </summary>
        public string AllContent
        {
            get;
            set;
        }
    }
}
