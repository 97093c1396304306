/*
 * Shows the control board serial number read from ControllerAPI and lets the user change it
 * through an on-screen keyboard. EditSN opens the keyboard with the current value and sends the
 * confirmed text with SetControlSerialNumber. It updates the shown value only when that call
 * returns true; otherwise an error dialog reports the failed save.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class ControlBoardEditViewModel : MasterStyle.WindowViewModelBase
    {
        private string _ControlBoardSN;
        public string ControlBoardSN
        {
            get => _ControlBoardSN;
            set
            {
                SetProperty(ref _ControlBoardSN, value);
            }
        }
        /// <summary>
        /// 控制板sn编辑命令
        /// </summary>
        public ICommand EditSNCommand { get; set; }

        public ControlBoardEditViewModel()
        {
            EditSNCommand = new RelayCommand(EditSN);
            InitProductInfo();
        }
        
        /// <summary>
        /// 初始化产品信息
        /// </summary>
        private void InitProductInfo()
        {
            string  info = IXVOTRA.NngClient.API.ControllerAPI.GetControlSerialNumber();
            ControlBoardSN = info;
        }
        /// <summary>
        /// 编辑产品sn
        /// </summary>
        private void EditSN()
        {
            if (GetInputString(Configuration.LanguageHelper.LanguageResource["LAN_ProductSN"], ControlBoardSN, out string result))
            {
        
                // When the save fails, ControlBoardSN keeps its previous value.
                if (IXVOTRA.NngClient.API.ControllerAPI.SetControlSerialNumber(result))
                    ControlBoardSN = result.ToString();
                else
                {
                    ErrorInfoDialog errorInfoDialog = new(Configuration.LanguageHelper.LanguageResource["LAN_ProductSN"], Configuration.LanguageHelper.LanguageResource["LAN_SaveFailed"]);
                    errorInfoDialog.ShowDialog();

                }
            }
        }
        /// <summary>
        /// 弹出输入框
        /// </summary>
        /// <param name="title"></param>
        /// <param name="currentValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool GetInputString(string title, string currentValue, out string result)
        {
            // result stays empty unless the keyboard closes with true, and the method returns that
            // dialog result, so callers act only on a confirmed entry.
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
