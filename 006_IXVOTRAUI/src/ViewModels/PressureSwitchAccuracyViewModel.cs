/*
 * Shows a pick list of pressure switch accuracies, in percent, and returns the tapped entry to
 * whoever opened the window. The list is a fixed set followed by stored custom entries. The
 * constructor must load the custom values before building the list, because the list reads them.
 * Editing a custom entry goes through a numeric keyboard, and an accepted value is written back
 * into the custom array by position and saved. A tap sets SelectedAccuracy and then closes the
 * window with a true result, so the caller reads SelectedAccuracy after ShowDialog returns true.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 压力开关精度 ViewModel
    /// </summary>
    public class PressureSwitchAccuracyViewModel : WindowViewModelBase
    {
        /// <summary>
        /// 自定义精度
        /// </summary>
        private PressureSwitchCustomAccuracy _CustomAccuracy;

        /// <summary>
        /// 当前选中的精度
        /// </summary>
        private PressureSwitchAccuracyModel _SelectedAccuracy;

        /// <summary>
        /// 编辑自定义精度
        /// </summary>
        public ICommand EditCustomAccuracyCommand { get; private set; }

        /// <summary>
        /// 条目点击
        /// </summary>
        public ICommand ItemClickCommand { get; private set; }

        private ObservableCollection<PressureSwitchAccuracyModel> _AccuracyList = new ObservableCollection<PressureSwitchAccuracyModel>();

        /// <summary>
        /// 精度列表
        /// </summary>
        public ObservableCollection<PressureSwitchAccuracyModel> AccuracyList
        {
            get => _AccuracyList;
            set => SetProperty(ref _AccuracyList, value);
        }

        /// <summary>
        /// 当前选中的精度
        /// </summary>
        public PressureSwitchAccuracyModel SelectedAccuracy
        {
            get => _SelectedAccuracy;
            set => SetProperty(ref _SelectedAccuracy, value);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PressureSwitchAccuracyViewModel()
        {
            EditCustomAccuracyCommand = new RelayCommand<PressureSwitchAccuracyModel>(EditCustomAccuracy);
            ItemClickCommand = new RelayCommand<PressureSwitchAccuracyModel>(ItemClick);
            // Must run before InitAccuracyList, which enumerates _CustomAccuracy.CustomAccuracies.
            LoadCustomAccuracy();
            InitAccuracyList();
        }

        /// <summary>
        /// 编辑自定义精度
        /// </summary>
        /// <param name="accuracyModel"></param>
        private void EditCustomAccuracy(PressureSwitchAccuracyModel accuracyModel)
        {
            string accuracyStr;
            // A NaN accuracy opens the keyboard with an empty field rather than with the text of
            // AccuracyStr.
            if (double.IsNaN(accuracyModel.Accuracy))
            {
                accuracyStr = string.Empty;
            }
            else
            {
                accuracyStr = accuracyModel.AccuracyStr;
            }

            // Input is limited to 0 to 100 with a " %" suffix shown, and the accepted text is
            // parsed before it is stored.
            var keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_Custom"]
                , new ValueRangeType(Commons.DOUBLE_Zero, 100d, " %", false, false)
                , accuracyStr, 3, false, false, AltitudeTipInfoType.Unknow);
            bool? result = keyboard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                double accuracy;
                // Text that does not parse as a double leaves both the model and the stored custom
                // values untouched.
                if (double.TryParse(keyboard.ReturnValue, out accuracy))
                {
                    accuracyModel.Accuracy = accuracy;
                    SaveCustomAccuracy();
                }
            }
        }

        /// <summary>
        /// 条目点击
        /// </summary>
        /// <param name="accuracyModel"></param>
        private void ItemClick(PressureSwitchAccuracyModel accuracyModel)
        {
            // Set before the close request so the caller sees the selection once ShowDialog
            // returns true.
            SelectedAccuracy = accuracyModel;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 加载自定义精度
        /// </summary>
        private void LoadCustomAccuracy()
        {
            _CustomAccuracy = PressureSwitchCustomAccuracy.Load();
        }

        /// <summary>
        /// 保存自定义精度
        /// </summary>
        private void SaveCustomAccuracy()
        {
            // With no custom slots there is nothing to write back, so the save is skipped.
            if (_CustomAccuracy.CustomAccuracies.Length == Commons.INT_Zero)
            {
                return;
            }

            int index = Commons.INT_Zero;
            // Custom entries sit at the end of AccuracyList in the same order as CustomAccuracies,
            // so the n-th custom entry goes back to index n. For example, with 3 slots and 3
            // custom entries, the third custom entry writes index 2.
            foreach (var item in AccuracyList)
            {
                if (item.IsCustom == true)
                {
                    _CustomAccuracy.CustomAccuracies[index] = item.Accuracy;
                    index++;

                    // Stops once every slot is filled, so further custom entries are not written
                    // past the end of the array.
                    if (index >= _CustomAccuracy.CustomAccuracies.Length)
                    {
                        break;
                    }
                }
            }

            _CustomAccuracy.Save();
        }

        /// <summary>
        /// 初始化精度列表
        /// </summary>
        private void InitAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureSwitchAccuracyModel>();

            // Fixed entries come first and are marked not custom. Custom entries follow in array
            // order, which SaveCustomAccuracy relies on to map them back by position.
            foreach (var pressureSwitchAccuracy in PressureSwitchConstant.PRESSURE_SWITCH__ACCURACIES)
            {
                AccuracyList.Add(new PressureSwitchAccuracyModel(pressureSwitchAccuracy, false));
            }

            foreach (var pressureSwitchAccuracy in _CustomAccuracy.CustomAccuracies)
            {
                AccuracyList.Add(new PressureSwitchAccuracyModel(pressureSwitchAccuracy, true));
            }
        }
    }
}
