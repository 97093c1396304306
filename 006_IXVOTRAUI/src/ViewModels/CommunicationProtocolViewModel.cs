/*
 * Shows the device's communication protocols as a paged list of five per page, lets the user pick
 * the active one, and opens a configuration window for protocols that support it. The constructor
 * loads the list once from the communication API, computes the page holding the selected protocol,
 * builds the paging control and fills AllDatas. RefreshShowDataList then copies the current page's
 * slice into ShowDatas. protocolInfos, AllDatas and ShowDatas hold the same ProtocolInfo objects,
 * so changing IsChecked or Color on an item updates every bound view of it.
 */
using Configuration;
using IXVOTRA.Common.Enum;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Views;
using Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class CommunicationProtocolViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Master list from InitData; SelectProtocol and EditProtocolConfig search it, and its
        /// items are the same objects shown through AllDatas and ShowDatas.
        /// </summary>
        private List<ProtocolInfo> protocolInfos;
        private ObservableCollection<ProtocolInfo> _AllDatas;
        public ObservableCollection<ProtocolInfo> AllDatas { get => _AllDatas; set => SetProperty(ref _AllDatas, value); }

        private ObservableCollection<ProtocolInfo> _ShowDatas;
        public ObservableCollection<ProtocolInfo> ShowDatas { get => _ShowDatas; set => SetProperty(ref _ShowDatas, value); }

        /// <summary>
        /// 分页控件
        /// </summary>
        private PagingConfig _PagingConfig;
        public PagingConfig PagingConfig { get => _PagingConfig; set => SetProperty(ref _PagingConfig, value); }

        public IRelayCommand SelectCommand { get; private set; }
        public IRelayCommand EditCommand { get; private set; }

        #region 翻页
        public IRelayCommand SlideFlipUpCommand { get; private set; }
        public IRelayCommand SlideFlipDownCommand { get; private set; }
        #endregion

        public CommunicationProtocolViewModel()
        {
            SelectCommand = new RelayCommand<string>(SelectProtocol);
            EditCommand = new RelayCommand<string>(EditProtocolConfig);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);
            RefreshThemeAction = RefreshTheme;

            int selectIndex = 0;

            protocolInfos = InitData(ref selectIndex);

            // The 1-based page that holds the selected protocol at five items a page: selected
            // index 7 gives 7 / 5 + 1 = 2, and index 4 gives 1.
            int PageCount = selectIndex / 5 + 1;
            // The callback stores the chosen page number and rebuilds the visible slice.
            this.PagingConfig = new PagingConfig(PageCount, 5, (pageIndex) =>
            {
                this.PagingConfig.PageNumber = pageIndex;
                RefreshShowDataList();
            });

            RefreshData(protocolInfos);
        }

        /// <summary>
        /// 初始化协议列表
        /// </summary>
        private List<ProtocolInfo> InitData(ref int selectIndex)
        {
            List<ProtocolInfo> datas = new List<ProtocolInfo>();

            var protocols = CommunicationAPI.GetCommunicationProtocolList();
            // A null response or a null list is logged and yields an empty list, and selectIndex
            // stays 0.
            if(protocols==null || protocols.ProtocolList == null)
            {
                IXVOTRA.DataCenter.ProgramLogHelper.Warn($"CommonAPI.GetCommunicationProtocolList Error", "UI");
                return datas;
            }
            else
            {
                for (int i = 0; i < protocols.ProtocolList.Count; i++)
                {
                    string name = protocols.ProtocolList[i].Name;
                    datas.Add(new ProtocolInfo()
                    {
                        Name = name,
                        Content =GetItemContent(name),
                        IsChecked = string.Equals(protocols.Selected, name),
                        Color = GetItemColor(),
                        IsEnabled = protocols.ProtocolList[i].enable,
                        IsSupportConfig = protocols.ProtocolList[i].isSupportConfig
                    });
                    // datas[i] is the item just added, because each pass adds exactly one.
                    // selectIndex ends at the entry whose name equals Selected exactly (ordinal,
                    // case-sensitive); if none matches it stays 0, and if several match the last
                    // one wins.
                    if (datas[i].IsChecked) selectIndex = i;
                }
                return datas;
            }
        }
        public string GetItemContent(string name)
        {
            string content = name;
            return content;
        }
        /// <summary>
        /// Text colour for the current theme: light on the dark theme, dark grey otherwise;
        /// RefreshTheme applies the same two values to existing items.
        /// </summary>
        public string GetItemColor()
        {
            string color = "#333333";
            if (UserConfig.Instance.Theme == ThemeType.Dark) color = "#F7F7F7";
            else color = "#333333";
   
            return color;
        }

        private void RefreshShowDataList()
        {
            List<ProtocolInfo> datas = new List<ProtocolInfo>();
            // Zero-based window [begin, end) of the current page. Page 2 at five per page gives
            // begin 5 and end 10, so items 5 to 9 are shown; page 0 gives an empty slice.
            var begin = (PagingConfig.PageNumber - 1) * (PagingConfig.ItemsCountPerPage);
            var end = (PagingConfig.PageNumber) * (PagingConfig.ItemsCountPerPage);
            for (int i = 0; i < this.AllDatas.Count; i++)
            {
                if (begin <= i && i < end)
                {
                    datas.Add(this.AllDatas[i]);
                }
            }
            ShowDatas = new ObservableCollection<ProtocolInfo>(datas);
        }

        private void RefreshData(List<ProtocolInfo> protocolInfoList)
        {
            this.AllDatas = new ObservableCollection<ProtocolInfo>(protocolInfoList);
            // Rounded up so a partial last page counts: 12 items at five a page give 2.4, so 3
            // pages; no items give 0.
            this.PagingConfig.PageCount = (int)Math.Ceiling((double)this.AllDatas.Count / (double)(PagingConfig.ItemsCountPerPage));

            // Keeps the page number in range after the count shrinks; with an empty list the count
            // is 0, so the page number becomes 0.
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }

            RefreshShowDataList();
        }

        /// <summary>
        /// 选择协议
        /// </summary>
        /// <param name="Name"></param>
        private void SelectProtocol(string Name)
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            var ret = CommunicationAPI.SetCommunicationProtocol(Name);
            // On failure the dialog is shown and the check marks stay as they were.
            if (!ret)
            {
                InformationDialog inform = new InformationDialog(LanResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanResource["LAN_Setting"], LanResource["LAN_Failed"] }), false);
                inform.ShowDialog();
                return;
            }
            else
            {
                // Marks move only after the device accepts the change; if Name matches no item,
                // the old mark is cleared and no new one is set.
                var OldclickCommunicationProtocol = protocolInfos.FirstOrDefault(o => o.IsChecked == true);
                var NewclickCommunicationProtocol = protocolInfos.FirstOrDefault(o => o.Name == Name);
                if (OldclickCommunicationProtocol != null)
                {
                    OldclickCommunicationProtocol.IsChecked = false;
                }
                if (NewclickCommunicationProtocol != null)
                {
                    NewclickCommunicationProtocol.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 配置协议
        /// </summary>
        /// <param name="Name"></param>
        private void EditProtocolConfig(string Name)
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            var ret = protocolInfos.FirstOrDefault(o => o.Name.Equals(Name));
            // Nothing opens for an unknown name or for a protocol that reports no configuration
            // support.
            if (ret != null && ret.IsSupportConfig)
            {
                ProtocolConfigWindow window = new ProtocolConfigWindow(Name);
                window.ShowDialog() ;
            }
        }

        #region 翻页
        private void SlideFlipUp()
        {
            // Paging up from page 1 wraps to the last page.
            if (this.PagingConfig.PageNumber == 1)
            {
                this.PagingConfig.PageNumber = this.PagingConfig.PageCount;
                RefreshShowDataList();
                return;
            }
            else if (this.PagingConfig.PageNumber > 1)
            {
                this.PagingConfig.PageNumber -= 1;
                RefreshShowDataList();
                return;
            }
        }
        private void SlideFlipDown()
        {
            // Paging down from the last page wraps to page 1; with a single page, both flips stay
            // on page 1.
            if (this.PagingConfig.PageNumber == this.PagingConfig.PageCount)
            {
                this.PagingConfig.PageNumber = 1;
                RefreshShowDataList();
                return;
            }
            else if (this.PagingConfig.PageNumber < this.PagingConfig.PageCount)
            {
                this.PagingConfig.PageNumber += 1;
                RefreshShowDataList();
                return;
            }
        }
        #endregion

        #region 刷新主题
        private void RefreshTheme()
        {
            // Items are updated in place, and ShowDatas holds the same objects, so the visible
            // rows recolour without the page being rebuilt.
            foreach (var item in AllDatas)
            {
                if (UserConfig.Instance.Theme == ThemeType.Dark) item.Color = "#F7F7F7";
                else item.Color = "#333333";
            }
        }
        #endregion
    }

    /// <summary>
    /// 通信协议--单个协议属性
    /// </summary>
    public partial class ProtocolInfo : ObservableObject
    {
        /// <summary>
        /// The toolkit's source generator turns each field here into a notifying public property
        /// named without the underscore, added to the other part of this partial class; the
        /// initializers are the defaults for a new item.
        /// </summary>
        [ObservableProperty]
        private string _Name = string.Empty;
        [ObservableProperty]
        private bool _IsChecked = false;
        [ObservableProperty]
        private bool _IsSupportConfig = true;
        [ObservableProperty]
        private bool _IsEnabled = false;
        [ObservableProperty]
        private string _Content=string.Empty;
        [ObservableProperty]
        private string _Color="#333333";
    }
}
