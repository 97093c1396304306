/*
 * Shows the public properties of the remote protocol configuration named by the caller as editable
 * key/value rows, and sends the configuration back when the window closes. The constructor fetches
 * the config object and uses reflection to turn each property except ProtocolType into a
 * KeyValueConfig row. Editing a row opens an on-screen keyboard, then writes the row's text back
 * into the property of the same name. The whole object is handed to SetRemoteProtocolConfig in
 * OnClosed, so edits reach the remote side only once the window closes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.ConfigCenter.Config.Communication.Remote;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVOTRA.UI.ViewModels
{
    public class ProtocolConfigViewModel : WindowViewModelMainBase
    {
        private ObservableCollection<KeyValueConfig> _ProtocolInfos = new ObservableCollection<KeyValueConfig>();

        public ObservableCollection<KeyValueConfig> ProtocolInfos
        {
            get { return _ProtocolInfos; }
            set { SetProperty(ref _ProtocolInfos, value); }
        }

        /// <summary>
        /// Config object read at construction, changed in place by EditConfig and sent back in
        /// OnClosed.
        /// </summary>
        private RemoteConfigBase remoteConfig;

        public IRelayCommand EditConfigCommand { get; private set; }

        public ProtocolConfigViewModel(string Name)
        {
            // The command is built before loading, so it exists even if InitializeProtocolInfos
            // throws.
            EditConfigCommand = new RelayCommand<string>(EditConfig);
            InitializeProtocolInfos(Name);
        }

        private void EditConfig(string key)
        {
            // Looks the row up by its property name. When no row matches, the method does nothing.
            KeyValueConfig keyValueConfig = ProtocolInfos.FirstOrDefault(o => o.Key.Equals(key));

            if (keyValueConfig != null)
            {
                string oldName = keyValueConfig.Key;

                AlphabetKeyBoard keyboard = new AlphabetKeyBoard(oldName, keyValueConfig.Value, 255, false, true, true, false);
                if (keyboard.ShowDialog() == true)
                {
                    keyValueConfig.Value = keyboard.Result;
                }

                // This runs whether or not the dialog was accepted. On cancel, the row's unchanged
                // text is written back.
                var type = remoteConfig.GetType();
                var pInfos = type.GetProperties();
                var pInfo = pInfos.FirstOrDefault(o => o.Name.Equals(key));
                if (pInfo != null)
                {
                    // The row's text is always written as a string, so the matched property
                    // receives a string value.
                    pInfo.SetValue(remoteConfig, keyValueConfig.Value);
                }
            }
        }

        private void InitializeProtocolInfos(string Name)
        {
            remoteConfig = IXVOTRA.NngClient.API.CommunicationAPI.GetRemoteProtocolConfig(Name);

            var type = remoteConfig.GetType();
            var pInfos = type.GetProperties();

            // A new collection replaces the old one through the property setter, so bindings are
            // notified once rather than per row.
            ProtocolInfos = new ObservableCollection<KeyValueConfig>();
            foreach (var item in pInfos)
            {
                if (item.Name != "ProtocolType")
                {
                    KeyValueConfig keyValueConfig = new KeyValueConfig()
                    {
                        Key = item.Name,
                        Value = item.GetValue(remoteConfig).ToString()
                    };
                    ProtocolInfos.Add(keyValueConfig);
                }
            }
        }

        public override void OnClosed(EventArgs e)
        {
            IXVOTRA.NngClient.API.CommunicationAPI.SetRemoteProtocolConfig(remoteConfig);
            base.OnClosed(e);
        }
    }

    public class KeyValueConfig : ObservableObject
    {
        private string _Key = string.Empty;
        public string Key
        {
            get { return _Key; }
            set { SetProperty(ref _Key, value); }
        }

        private string _Value = string.Empty;
        public string Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }
    }
}
