/*
 * Shows the controller board's live data as named groups, with the items of the selected group
 * listed beside them. The constructor starts board streaming and subscribes to LiveDataReceived.
 * Each packet goes to RefreshControlInfos, which builds the groups from the first packet that
 * yields any and afterwards only updates values in place. DataList holds the groups with their own
 * KeyValue items, while ItemDataList holds copies of the selected group's items, so updates and
 * clicks must write values into both. The fixed group names are the match keys shared by
 * AddControlInfos, UpdateControlInfos, SetItemValue and Click.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
	/// <summary>
	/// 控制板实时状态
	/// </summary>
	public class ControlRealTimeStatusViewModel : WindowViewModelBase
	{
		#region Property

		/// <summary>
		/// 点击命令
		/// </summary>
		public IRelayCommand<ControlData> ClickCommand
        {
            get; private set;
        }

        /// <summary>
        /// 通信详情
        /// </summary>
        public ObservableCollection<ControlData> DataList
        {
            get { return _DataList; }
            set { SetProperty(ref _DataList, value); }
        }
        private ObservableCollection<ControlData> _DataList = new ObservableCollection<ControlData>();

        /// <summary>
        /// 通信详情
        /// </summary>
        public ObservableCollection<KeyValue> ItemDataList
        {
            get { return _ItemDataList; }
            set { SetProperty(ref _ItemDataList, value); }
        }
        private ObservableCollection<KeyValue> _ItemDataList = new ObservableCollection<KeyValue>();
        #endregion

        #region Construction

        /// <summary>
        /// 页面初始化
        /// </summary>
        public ControlRealTimeStatusViewModel()
        {
            // The command passes the clicked group itself; Click uses both its name and its items.
            ClickCommand = new RelayCommand<ControlData>(Click);
            IXVOTRA.NngClient.API.ControllerAPI.StartBoardLiveData();
            // With DataList empty, the first packet to arrive takes the adding path in
            // RefreshControlInfos.
            DataList.Clear();
            // The handler is unsubscribed in GoBack and GoHomepage, together with stopping the
            // board streaming.
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived += ControllerAPI_LiveDataReceived;
        }

        private void ControllerAPI_LiveDataReceived(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            RefreshControlInfos(liveData.BoardLiveData);

        }

        /// <summary>
        /// 刷新控制板信息
        /// </summary>
        /// <param name="boardLiveData"></param>
        private void RefreshControlInfos(IXVOTRA.NngClient.Model.BoardLiveData boardLiveData)
        {
            // A packet without board data is dropped. Otherwise an empty DataList means no groups
            // exist yet, so the packet builds them; once any group exists, later packets only
            // update values, on the UI thread.
            if (boardLiveData != null)
            {
                if (DataList.Count > 0)
                {
                    Application.Current.Dispatcher.Invoke(() => UpdateControlInfos(boardLiveData));
                }
                else
                {
                    // AddControlInfos runs on the event's thread and sends each collection change
                    // to the dispatcher itself. Example: if a first packet has all six sections
                    // empty, no groups are added, so the next packet takes this path again.
                    AddControlInfos(boardLiveData);
                }
            }
        }

        /// <summary>
        /// 添加控制信息
        /// </summary>
        /// <param name="boardLiveData"></param>
        private void AddControlInfos(IXVOTRA.NngClient.Model.BoardLiveData boardLiveData)
        {
            // Groups are added in a fixed order: base, calibration, voltage, temperature, current,
            // then control information. A section that is null or empty gets no group, so a
            // group's position depends on which sections the first packet carries.
            if (boardLiveData.BaseData != null && boardLiveData.BaseData.Count > 0)
            {
                // The group and its items are built before the group enters the bound collection.
                // ItemList is a plain List, and items are added to it only here, before the group
                // is published.
                ControlData controlData = new ControlData();
                // UpdateControlInfos passes this same literal to SetItemValue to find the group,
                // so the two spellings must match exactly.
                controlData.Name = "Base Data";
                foreach (var item in boardLiveData.BaseData)
                {
                    controlData.ItemList.Add(new KeyValue() { Key = item.Key, Value = item.Value });
                }

                // Invoke adds the group on the UI thread, so the bound ObservableCollection
                // changes on the thread that owns the view.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataList.Add(controlData);
                });
            }
            if (boardLiveData.CalibrationData != null && boardLiveData.CalibrationData.Count > 0)
            {
                ControlData controlData = new ControlData();
                controlData.Name = "Calibration Data";
                foreach (var item in boardLiveData.CalibrationData)
                {
                    controlData.ItemList.Add(new KeyValue() { Key = item.Key, Value = item.Value });
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataList.Add(controlData);
                });
            }
            if (boardLiveData.VoltageData != null && boardLiveData.VoltageData.Count > 0)
            {
                ControlData controlData = new ControlData();
                controlData.Name = "Voltage Data";
                foreach (var item in boardLiveData.VoltageData)
                {
                    controlData.ItemList.Add(new KeyValue() { Key = item.Key, Value = item.Value });
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataList.Add(controlData);
                });
            }
            if (boardLiveData.TemperatureData != null && boardLiveData.TemperatureData.Count > 0)
            {
                ControlData controlData = new ControlData();
                controlData.Name = "Temperature Data";
                foreach (var item in boardLiveData.TemperatureData)
                {
                    controlData.ItemList.Add(new KeyValue() { Key = item.Key, Value = item.Value });
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataList.Add(controlData);
                });
            }
            if (boardLiveData.CurrentData != null && boardLiveData.CurrentData.Count > 0)
            {
                ControlData controlData = new ControlData();
                controlData.Name = "Current Data";
                foreach (var item in boardLiveData.CurrentData)
                {
                    controlData.ItemList.Add(new KeyValue() { Key = item.Key, Value = item.Value });
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataList.Add(controlData);
                });
            }
            if (boardLiveData.CtrlInformationData != null && boardLiveData.CtrlInformationData.Count > 0)
            {
                ControlData controlData = new ControlData();
                controlData.Name = "Control Information Data";
                foreach (var item in boardLiveData.CtrlInformationData)
                {
                    controlData.ItemList.Add(new KeyValue() { Key = item.Key, Value = item.Value });
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    DataList.Add(controlData);
                });
            }

            // The first group added is selected, and its items are copied into ItemDataList.
            // Example: if BaseData and CalibrationData are empty but VoltageData has entries,
            // "Voltage Data" is the group shown first.
            if (DataList.Count > 0)
            {
                DataList[0].IsSelected = true;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ItemDataList.Clear();
                    foreach (var dataItem in DataList[0].ItemList)
                    {
                        // New KeyValue objects are created, so ItemDataList entries are separate
                        // from the group's items and rely on the sync step at the end of
                        // UpdateControlInfos.
                        ItemDataList.Add(new KeyValue() { Key = dataItem.Key, Value = dataItem.Value });
                    }
                });
            }
        }
        /// <summary>
        /// 更新控制板数据
        /// </summary>
        /// <param name="boardLiveData"></param>
        private void UpdateControlInfos(IXVOTRA.NngClient.Model.BoardLiveData boardLiveData)
        {
            // This runs on the UI thread, called from RefreshControlInfos. Only keys present when
            // the groups were built get new values; keys that first appear in a later packet are
            // never shown.
            if (boardLiveData.BaseData != null && boardLiveData.BaseData.Count > 0)
            {
                foreach (var item in boardLiveData.BaseData)
                {
                    // Updates match groups by the same fixed names used when adding and items by
                    // key; a group or key missing from the first packet is skipped.
                    SetItemValue("Base Data", item.Key, item.Value);
                }
            }
            if (boardLiveData.CalibrationData != null && boardLiveData.CalibrationData.Count > 0)
            {
                foreach (var item in boardLiveData.CalibrationData)
                {
                    SetItemValue("Calibration Data", item.Key, item.Value);
                }
            }
            if (boardLiveData.VoltageData != null && boardLiveData.VoltageData.Count > 0)
            {
                foreach (var item in boardLiveData.VoltageData)
                {
                    SetItemValue("Voltage Data", item.Key, item.Value);
                }
            }
            if (boardLiveData.TemperatureData != null && boardLiveData.TemperatureData.Count > 0)
            {
                foreach (var item in boardLiveData.TemperatureData)
                {
                    SetItemValue("Temperature Data", item.Key, item.Value);
                }
            }
            if (boardLiveData.CurrentData != null && boardLiveData.CurrentData.Count > 0)
            {
                foreach (var item in boardLiveData.CurrentData)
                {
                    SetItemValue("Current Data", item.Key, item.Value);
                }
            }
            if (boardLiveData.CtrlInformationData != null && boardLiveData.CtrlInformationData.Count > 0)
            {
                foreach (var item in boardLiveData.CtrlInformationData)
                {
                    SetItemValue("Control Information Data", item.Key, item.Value);
                }
            }
            // After the groups are updated, the copies in ItemDataList are refreshed by key from
            // the selected group, because they are separate objects from the group's items.
            foreach (var controldata in DataList)
            {
                if (controldata.IsSelected)
                {
                    foreach (var item in controldata.ItemList)
                    {
                        // A key with no copy in ItemDataList is skipped, and for a duplicate key
                        // only the first copy receives the value.
                        if (ItemDataList.FirstOrDefault(y => string.Equals(y.Key, item.Key)) != null)
                            ItemDataList.FirstOrDefault(y => string.Equals(y.Key, item.Key)).Value = item.Value;
                    }
                }
            }
        }

        private void SetItemValue(string groupName, string key, string value)
        {
            // string.Equals compares ordinally and case-sensitively, and the first matching group
            // and first matching item are used. The ?. operator turns a missing group into a null
            // item, so nothing is written.
            var group = DataList.FirstOrDefault(x => string.Equals(x.Name, groupName));
            var keyValue = group?.ItemList.FirstOrDefault(y => string.Equals(y.Key, key));
            // KeyValue raises PropertyChanged for Value, so the new reading shows in place without
            // replacing the item.
            if (keyValue != null)
                keyValue.Value = value;
        }
        #endregion

        #region Event

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="controlData"></param>
        private void Click(ControlData controlData)
        {
            // Selection is by name. Since AddControlInfos gives each group a distinct name,
            // exactly one group ends up selected, and that group is the one UpdateControlInfos
            // mirrors into ItemDataList.
            foreach (var item in DataList)
            {
                if (string.Equals(item.Name, controlData.Name))
                    item.IsSelected = true;
                else
                    item.IsSelected = false;
            }
            // ItemDataList is rebuilt from copies of the clicked group's current values, so the
            // item list shows that group at once and follows it on later updates.
            ItemDataList.Clear();
            foreach (var dataItem in controlData.ItemList)
            {
                ItemDataList.Add(new KeyValue() { Key = dataItem.Key, Value = dataItem.Value });
            }
        }
        #endregion
        public override void GoBack()
        {
            IXVOTRA.NngClient.API.ControllerAPI.StopBoardLiveData();
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ControllerAPI_LiveDataReceived;
            base.GoBack();
        }

        public override void GoHomepage()
        {
            IXVOTRA.NngClient.API.ControllerAPI.StopBoardLiveData();
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ControllerAPI_LiveDataReceived;

            base.GoHomepage();
        }
        /// <summary>
        /// One group of board readings. Name identifies it for updates and clicks, ItemList holds
        /// its live values, and IsSelected marks the group whose items are mirrored in
        /// ItemDataList.
        /// </summary>
        public class ControlData : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
        {
            /// <summary>
            /// 命令名称
            /// </summary>
            public string Name
            {
                get { return _Name; }
                set { SetProperty(ref _Name, value); }
            }
            private string _Name = string.Empty;

            /// <summary>
            /// 返回数据
            /// </summary>
            public List<KeyValue> ItemList
            {
                get { return _ItemList; }
                set { SetProperty(ref _ItemList, value); }
            }
            private List<KeyValue> _ItemList = new List<KeyValue>();

            /// <summary>
            /// 选中
            /// </summary>
            public bool IsSelected
            {
                get { return _IsSelected; }
                set { SetProperty(ref _IsSelected, value); }
            }
            private bool _IsSelected = false;
        }

        /// <summary>
        /// One reading as a key and a display string. Change notifications on Value let an updated
        /// reading show wherever the item is bound, without rebuilding the list.
        /// </summary>
        public class KeyValue : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
        {
            /// <summary>
            /// 键
            /// </summary>
            public string Key
            {
                get { return _Key; }
                set { SetProperty(ref _Key, value); }
            }
            private string _Key = string.Empty;

            /// <summary>
            /// 值
            /// </summary>
            public string Value
            {
                get { return _Value; }
                set { SetProperty(ref _Value, value); }
            }
            private string _Value = string.Empty;
        }
    }
}
