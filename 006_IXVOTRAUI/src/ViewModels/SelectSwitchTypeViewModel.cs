/*
 * Shows the three pressure switch categories as a checkable list and sends the user's choice to
 * the controller. The constructor builds the list from the category in the current live data, then
 * assigns RefreshTheme to the base RefreshThemeAction. SelectSwitchTypeCommand receives a row Tag,
 * maps it to a SwitchCategory and calls ServiceAPI.SetPressureSwitchCategory. It marks the
 * matching row checked only on success. The Tag string is the key shared by the rows, the command
 * parameter and the category mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using System.Collections.ObjectModel;
using Obdalio.Core.Switch;
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.NngClient.API;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.UI.Helper;

namespace IXVOTRA.UI.ViewModels
{
    public class SelectSwitchTypeViewModel : WindowViewModelBase
    {
        #region Class

        /// <summary>
        /// One row of the list. Tag identifies the row and decides which SwitchCategory is sent,
        /// while the other properties only drive how the row looks.
        /// </summary>
        public class SwitchInfo: ObservableObject
        {
            private string _Tag = "1";
            public string Tag {
                get { return _Tag; }
                set { SetProperty(ref _Tag, value, nameof(Tag)); }
            }

            private bool _IsChecked = false;
            public bool IsChecked
            {
                get { return _IsChecked; }
                set { SetProperty(ref _IsChecked, value, nameof(IsChecked)); }
            }

            private string _SwitchText = string.Empty;
            public string SwitchText
            {
                get { return _SwitchText; }
                set { SetProperty(ref _SwitchText, value, nameof(SwitchText)); }
            }

            private string _SwitchTextColor = "#111111";
            public string SwitchTextColor
            {
                get { return _SwitchTextColor; }
                set { SetProperty(ref _SwitchTextColor, value, nameof(SwitchTextColor)); }
            }

            private string _SwitchImageSource = "mechanicalSwitch_MeasureSetting_DrawingImage";
            public string SwitchImageSource
            {
                get { return _SwitchImageSource; }
                set { SetProperty(ref _SwitchImageSource, value, nameof(SwitchImageSource)); }
            }

            /// <summary>
            /// The corner radius is kept as a comma-separated string. The first and last rows use
            /// mirrored values, and the middle row uses none.
            /// </summary>
            private string _StrCornerRadius = "8,8,0,0";
            public string StrCornerRadius
            {
                get { return _StrCornerRadius; }
                set { SetProperty(ref _StrCornerRadius, value, nameof(StrCornerRadius)); }
            }

            /// <summary>
            /// Set false only on the last row.
            /// </summary>
            private bool _IsShowSplitLine = true;
            public bool IsShowSplitLine
            {
                get { return _IsShowSplitLine; }
                set { SetProperty(ref _IsShowSplitLine, value, nameof(IsShowSplitLine)); }
            }

        }

        #endregion

        #region Object

        private ObservableCollection<SwitchInfo> _SwitchInfoList = new ObservableCollection<SwitchInfo>();
        public ObservableCollection<SwitchInfo> SwitchInfoList
        {
            get { return _SwitchInfoList; }
            set { SetProperty(ref _SwitchInfoList, value, nameof(SwitchInfoList)); }
        }

        #endregion

        #region Command

        public IRelayCommand<string> SelectSwitchTypeCommand { get; private set; }

        #endregion

        #region Constructors

        public SelectSwitchTypeViewModel()
        {
            SelectSwitchTypeCommand = new RelayCommand<string>(SelectSwitchType);
            // Fills the list before the theme action is assigned, so RefreshTheme has rows to
            // recolor.
            GetSwitchInfoList();

            RefreshThemeAction=()=>{
                RefreshTheme();
            };
        }

        #endregion

        #region Method


        /// <summary>
        /// Walks every row. The row whose Tag equals type is sent to the controller. All other rows
        /// are unchecked and given the theme's normal text color whatever that call returns. If no
        /// Tag matches, nothing is sent and every row ends up unchecked.
        /// </summary>
        private void SelectSwitchType(string type)
        {
            foreach (var item in SwitchInfoList)
            {
                if (string.Equals(type,item.Tag))
                {
                    // Mapping: "3" gives ElectronicNpn, "2" gives ElectronicPnp, and any other
                    // matching Tag, here "1", gives MechanicalSwitch.
                    SwitchCategory category =string.Equals("3",item.Tag)? SwitchCategory.ElectronicNpn: string.Equals("2", item.Tag) ? SwitchCategory.ElectronicPnp : SwitchCategory.MechanicalSwitch;
                    bool optResult = ServiceAPI.SetPressureSwitchCategory(category);
                    // On failure the matching row keeps its previous state and a modal dialog
                    // titled LAN_Tip reports it.
                    if (!optResult)
                    {
                        var currentLanResource = LanguageHelper.LanguageResource;
                        var settingFail = new InformationDialog(
                       currentLanResource["LAN_Tip"],
                        CombineMultiLanguage(new List<string>() { currentLanResource["LAN_Setting"], currentLanResource["LAN_Failed"] }),
                        false);
                        settingFail.ShowDialog();
                    }
                    else
                    {
                        item.IsChecked = true;
                        item.SwitchTextColor = "#0053DE";
                    }
              
                }
                else
                {
                    item.IsChecked = false;
                    item.SwitchTextColor = UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "#F7F7F7" : "#111111";
                }
            }
        }

        /// <summary>
        /// Reads the current category once from ControllerAPI.GetLiveData and builds three rows
        /// with Tags 1 to 3. The row matching the category is checked and gets the selected color;
        /// the others get the text color for the dark or light theme. Clear runs first, so a
        /// repeated call does not duplicate rows.
        /// </summary>
        private void GetSwitchInfoList()
        {
            var currentLanResource = LanguageHelper.LanguageResource;
            SwitchCategory category = ControllerAPI.GetLiveData().PressureSwitchCategory;
            SwitchInfoList.Clear();
            SwitchInfoList.Add(new SwitchInfo()
            {
                Tag = "1",
                SwitchText = currentLanResource["LAN_MechanicalSwitch"],
                SwitchTextColor = category == SwitchCategory.MechanicalSwitch ? "#0053DE" : UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "#F7F7F7" : "#111111",
                IsChecked = category == SwitchCategory.MechanicalSwitch ,
                SwitchImageSource = "mechanicalSwitch_MeasureSetting_DrawingImage",
                StrCornerRadius = "8,8,0,0",
                IsShowSplitLine = true
            });
            SwitchInfoList.Add(new SwitchInfo()
            {
                Tag = "2",
                SwitchText = currentLanResource["LAN_ElectronicSwitchPNP"],
                SwitchTextColor = category == SwitchCategory.ElectronicPnp ? "#0053DE" : UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "#F7F7F7" : "#111111",
                IsChecked = category == SwitchCategory.ElectronicPnp,
                SwitchImageSource = "electronicSwitchPNP_MeasureSetting_DrawingImage",
                StrCornerRadius = "0,0,0,0",
                IsShowSplitLine = true
            });
            SwitchInfoList.Add(new SwitchInfo()
            {
                Tag = "3",
                SwitchText = currentLanResource["LAN_ElectronicSwitchNPN"],
                SwitchTextColor = category == SwitchCategory.ElectronicNpn ? "#0053DE" : UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "#F7F7F7" : "#111111",
                IsChecked = category == SwitchCategory.ElectronicNpn,
                SwitchImageSource = "electronicSwitchNPN_MeasureSetting_DrawingImage",
                StrCornerRadius = "0,0,8,8",
                IsShowSplitLine = false
            });
        }

        /// <summary>
        /// Recolors rows after a theme change by emptying the collection and re-adding each row
        /// with its color recomputed from IsChecked and the current theme. The Clear and Add calls
        /// raise collection change notifications for the bound view.
        /// </summary>
        private void RefreshTheme()
        {
            // ToList builds its own list of rows before Clear empties SwitchInfoList, so the loop
            // below still has rows to re-add.
            var list = ((ObservableCollection<SwitchInfo>)SwitchInfoList.DeepClone()).ToList();
            this.SwitchInfoList.Clear();
            foreach (var item in list)
            {
                if (item.IsChecked)
                    item.SwitchTextColor = "#0053DE";
                else
                    item.SwitchTextColor = UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "#F7F7F7" : "#111111";

                SwitchInfoList.Add(item);
            }
        }
        #endregion
    }
}
