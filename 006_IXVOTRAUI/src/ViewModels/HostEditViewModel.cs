/*
 * Shows the host's factory name, model, serial number and tag from SystemAPI.GetProductInfo, and
 * lets the user edit each one through an on-screen keyboard. The four edit methods follow one
 * pattern: open the keyboard with the current value, then on confirmation store the text in the
 * bound property and send it with the matching SystemAPI setter. GetInputString is the shared
 * helper and returns true only for a confirmed dialog.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.NngClient.API;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    class HostEditViewModel : MasterStyle.WindowViewModelBase
    {
        private string _ProductInfoModel;
        public string ProductInfoModel
        {
            get => _ProductInfoModel;
            set
            {
                SetProperty(ref _ProductInfoModel, value);
            }
        }
        private string _ProductSN;
        public string ProductSN
        {
            get => _ProductSN;
            set
            {
                SetProperty(ref _ProductSN, value);
            }
        }
        private string _ProductFactoryName;
        public string ProductFactoryName
        {
            get => _ProductFactoryName;
            set
            {
                SetProperty(ref _ProductFactoryName, value);
            }
        }
        private string _ProductTag;
        public string ProductTag
        {
            get => _ProductTag;
            set
            {
                SetProperty(ref _ProductTag, value);
            }
        }
        /// <summary>
        /// hostsn编辑命令
        /// </summary>
        public ICommand EditSNCommand { get; set; }
        /// <summary>
        /// 型号编辑命令
        /// </summary>
        public ICommand EditModelCommand { get; set; }
        /// <summary>
        /// 标签编辑命令
        /// </summary>
        public ICommand EditTagCommand { get; set; }
        /// <summary>
        /// 工厂编辑命令
        /// </summary>
        public ICommand EditFactoryNameCommand { get; set; }
        /// <summary>
        /// The commands are created before loading, so they exist even when GetProductInfo returns
        /// null and InitProductInfo returns early.
        /// </summary>
        public HostEditViewModel()
        {
            EditSNCommand = new RelayCommand(EditSN);
            EditModelCommand = new RelayCommand(EditModel);
            EditTagCommand = new RelayCommand(EditTag);
            EditFactoryNameCommand = new RelayCommand(EditFactoryName);
            InitProductInfo();
        }
        /// <summary>
        /// 初始化产品信息
        /// </summary>
        private void InitProductInfo()
        {
            var info = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            // With no product info, all four properties stay null.
            if (info == null) return;
            // All four values are read from info.Host, so Host must be set whenever info is not
            // null.
            ProductFactoryName = info.Host.FactoryName;
            ProductInfoModel = info.Host.Model;
            ProductSN = info.Host.SN;
            ProductTag = info.Host.Tag;
        }
        private void EditFactoryName()
        {
            if (GetInputString(Configuration.LanguageHelper.LanguageResource["LAN_FactoryName"], ProductFactoryName, out string result))
            {
                // The property is set before the call, so the setter receives the newly entered
                // text; EditTag, EditModel and EditSN do the same for their fields.
                ProductFactoryName = result;
                IXVOTRA.NngClient.API.SystemAPI.SetProductFactory(ProductFactoryName);
            }
        }
        private void EditTag()
        {
            if (GetInputString(Configuration.LanguageHelper.LanguageResource["LAN_Tag"], ProductTag, out string result))
            {
                ProductTag = result;
                IXVOTRA.NngClient.API.SystemAPI.SetProductTag(ProductTag);
            }
        }
        private void EditModel()
        {
            if (GetInputString(Configuration.LanguageHelper.LanguageResource["LAN_ProductModel"], ProductInfoModel, out string result))
            {
                ProductInfoModel = result;
                IXVOTRA.NngClient.API.SystemAPI.SetProductMode(ProductInfoModel);
            }
        }
        private void EditSN()
        {
            if (GetInputString(Configuration.LanguageHelper.LanguageResource["LAN_ProductSN"], ProductSN  , out string result))
            {
                ProductSN = result;
                IXVOTRA.NngClient.API.SystemAPI.SetProductSN(ProductSN);
            }
        }
        private bool GetInputString(string title,string currentValue,out string result)
        {
            // Behaves like the helper in ControlBoardEditViewModel: result is empty unless the
            // keyboard closes with true, and that dialog result is returned.
            result = string.Empty;
            var win = new AlphabetKeyBoard(title, currentValue, 255, false, true, true);
            bool? dialogResult = win.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                result = win.Result;
            }
            return dialogResult.Value;
        }
    }
}
