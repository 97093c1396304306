/*
 * Backs the auto-step settings dialog: the constructor copies the stored AutoStep configuration
 * into the bound AutoStepModel, and each command edits one setting through a keyboard, question or
 * set-point window. Every editor works in the same order: it updates the model value, then its
 * display text, then writes the value into UserConfig and saves. The point list is shared by
 * reference between the model and the configuration, so list edits reach both. Start only closes
 * the dialog with a true result.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Configuration.MasterSetting.Model;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.Views.Backup;
using System.Windows.Input;
using System.Collections.Generic;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngClient.API;
using IXVOTRA.Common;

namespace IXVOTRA.UI.ViewModels.Backup
{
    /// <summary>
    /// “自动步进设置”弹窗的视图模型
    /// </summary>
    public class AutoStepSettingViewModel : MasterStyle.WindowViewModelBase
    {
        #region 命令属性
        public ICommand EditTripModeCommand { get; private set; }
        public ICommand EditCycleCountCommand { get; private set; }
        public ICommand EditDwellTimeCommand { get; private set; }
        public ICommand AddPointCommand { get; private set; }
        public ICommand DeletePointCommand { get; private set; }
        public ICommand EditSetPointsCommand { get; private set; }
        public ICommand StartCommand { get; private set; }
        #endregion

        #region 绑定属性
        /// <summary>
        /// Created here so bindings have a target even when no AutoStep configuration exists and
        /// the constructor leaves it at defaults.
        /// </summary>
        private AutoStepModel _AutoStep = new AutoStepModel();
        public AutoStepModel AutoStep { get => _AutoStep; set => SetProperty(ref _AutoStep, value); }
        #endregion

        #region 构造函数  
        /// <summary>
        /// 构造函数：初始化视图模型
        /// </summary>
        public AutoStepSettingViewModel()
        {
            // 初始化命令
            EditTripModeCommand = new RelayCommand<string>(EditTripMode);
            EditCycleCountCommand = new RelayCommand(EditCycleCount);
            EditDwellTimeCommand = new RelayCommand(EditDwellTime);
            AddPointCommand = new RelayCommand(AddPoint);
            DeletePointCommand = new RelayCommand(DeletePoint);
            EditSetPointsCommand = new RelayCommand(EditSetPoints);
            StartCommand = new RelayCommand(Start);

            // With no AutoStep section the model keeps its defaults and null texts, and most
            // editors then change only the view.
            if (UserConfig.Instance.AutoStep != null)
            {
                // 赋值触发模式
                AutoStep.CurrentTripMode = UserConfig.Instance.AutoStep.TripMode;

                // 赋值循环次数
                AutoStep.CycleCount = UserConfig.Instance.AutoStep.CycleCount;
                // int.MaxValue means endless cycles and is shown as "+∞"; any other count shows as
                // its digits, e.g. 20 becomes "20".
                AutoStep.CycleCountText = (AutoStep.CycleCount == int.MaxValue) ? "+∞" : AutoStep.CycleCount.ToString(); ;

                // 赋值驻留时间
                AutoStep.DwellTime = UserConfig.Instance.AutoStep.DwellTime;
                // Appends the unit, so 2.5 is shown as "2.5 s".
                AutoStep.DwellTimeText = AutoStep.DwellTime.ToString() + " s";

                // 赋值设定点列表
                if (UserConfig.Instance.AutoStep.PointList == null)
                {
                    // A missing list is filled with five evenly spaced defaults, 3.75 apart, and
                    // written into the configuration object; it is not saved until a later edit
                    // calls Save.
                    UserConfig.Instance.AutoStep.PointList = new List<string> { "0", "3.75", "7.5", "11.25", "15" };
                }
                // The model and UserConfig now hold the same List instance, so AddPoint's Add also
                // changes the configured list.
                AutoStep.PointList = UserConfig.Instance.AutoStep.PointList;
                AutoStep.PointListText = string.Join(", ", AutoStep.PointList.ToArray());
            }
        }
        #endregion

        #region 响应命令   
        /// <summary>
        /// 设置触发模式
        /// </summary>
        private void EditTripMode(string strTripMode)
        {
            // The command parameter must be a TripMode member name; Enum.Parse throws on any other
            // string.
            TripMode tripMode = (TripMode)Enum.Parse(typeof(TripMode), strTripMode);

            // 更新视图
            AutoStep.CurrentTripMode = tripMode;

            // 更新配置(important)
            if (UserConfig.Instance.AutoStep != null)
            {
                UserConfig.Instance.AutoStep.TripMode = AutoStep.CurrentTripMode;
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// 设置循环次数
        /// </summary>
        private void EditCycleCount()
        {
            // An endless count is offered to the keyboard as "0", matching the rule below that
            // reads 0 back as endless.
            DigitalKeyboard keyboard = new DigitalKeyboard("循环次数", new MaterialDesignThemesBase.ValueRangeType(0, int.MaxValue), AutoStep.CycleCount == int.MaxValue ? "0" : AutoStep.CycleCount.ToString(), 0);
            if (keyboard.ShowDialog() == true)
            {
                // 更新视图
                AutoStep.CycleCount = (string.Equals(keyboard.ReturnValue, "0")) ? int.MaxValue : int.Parse(keyboard.ReturnValue);
                // Example: entering 0 stores int.MaxValue and shows "+∞"; entering 12 stores 12
                // and shows "12". A non-integer reply would make int.Parse throw.
                AutoStep.CycleCountText = (AutoStep.CycleCount == int.MaxValue) ? "+∞" : AutoStep.CycleCount.ToString(); ;

                // 更新配置(important)
                if (UserConfig.Instance.AutoStep != null)
                {
                    UserConfig.Instance.AutoStep.CycleCount = AutoStep.CycleCount;
                    // Like trip mode, this is skipped when the AutoStep config is missing; every change is saved
                    // right away.
                    UserConfig.Instance.Save();
                }
            }
        }

        /// <summary>
        /// 设置驻留时间
        /// </summary>
        private void EditDwellTime()
        {
            // The current dwell time prefills the keyboard; the reply is read back with
            // double.Parse.
            DigitalKeyboard keyboard = new DigitalKeyboard("驻留时间", new MaterialDesignThemesBase.ValueRangeType(0, 10000), AutoStep.DwellTime.ToString());
            if (keyboard.ShowDialog() == true)
            {
                // 更新视图
                AutoStep.DwellTime = double.Parse(keyboard.ReturnValue);
                AutoStep.DwellTimeText = AutoStep.DwellTime.ToString() + " s";

                // 更新配置(important)
                if (UserConfig.Instance.AutoStep != null)
                {
                    UserConfig.Instance.AutoStep.DwellTime = AutoStep.DwellTime;
                    UserConfig.Instance.Save();
                }
            }
        }

        /// <summary>
        /// 添加设定点
        /// </summary>
        private void AddPoint()
        {
            LanguageResource rd = LanguageHelper.LanguageResource;
            // The keyboard starts empty for a new point.
            DigitalKeyboard keyboard = new DigitalKeyboard(rd["LAN_SetPoint"], new MaterialDesignThemesBase.ValueRangeType(-1000, 1000), string.Empty);
            if (keyboard.ShowDialog() == true)
            {
                // 更新视图
                if (AutoStep.PointList == null)
                {
                    // Covers the case where the constructor never set a list because the AutoStep
                    // configuration was missing.
                    AutoStep.PointList = new List<string>();
                }
                // The reply is appended as text in entry order; duplicates and sort order are not
                // checked.
                AutoStep.PointList.Add(keyboard.ReturnValue);
                AutoStep.PointListText = string.Join(", ", AutoStep.PointList.ToArray());

                // 更新配置(important)
                if (UserConfig.Instance.AutoStep != null)
                {
                    // Usually already the same list; the assignment also covers a list just
                    // created above.
                    UserConfig.Instance.AutoStep.PointList = AutoStep.PointList;
                    UserConfig.Instance.Save();
                }
            }
        }

        /// <summary>
        /// 删除设定点
        /// </summary>
        private void DeletePoint()
        {
            LanguageResource rd = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(rd["LAN_Tip"], "是否清空？", "", "");
            if (questionDialog.ShowDialog() == true)
            {
                // 更新视图
                AutoStep.PointList?.Clear();
                // The list is emptied in place rather than replaced, so the configuration, which
                // normally holds the same instance, is emptied too.
                AutoStep.PointListText = string.Empty;

                // 更新配置(important)
                UserConfig.Instance.AutoStep?.PointList?.Clear();
                // Unlike the other editors, Save runs even when the AutoStep section is null.
                UserConfig.Instance.Save();
            }
        }

        /// <summary>
        /// 编辑设定点
        /// </summary>
        private void EditSetPoints()
        {
            // 打开设定点界面
            SetPointsWindow SPWindow = new SetPointsWindow(AutoStep.PointList);
            // The window gets the current list and, on confirm, its view model's _DataInfos
            // replaces it wholesale, so the model and configuration then share that list.
            if (SPWindow.ShowDialog() == true)
            {
                // 更新视图
                AutoStep.PointList = (SPWindow.DataContext as SetPointsViewModel)._DataInfos;
                AutoStep.PointListText = string.Join(", ", AutoStep.PointList.ToArray());

                // 更新配置(important)
                if (UserConfig.Instance.AutoStep != null)
                {
                    UserConfig.Instance.AutoStep.PointList = AutoStep.PointList;
                    UserConfig.Instance.Save();
                }
            }
        }

        /// <summary>
        /// 开始自动步进
        /// </summary>
        private void Start()
        {
            // No command is sent here; each setting was already saved when it was edited.
            RaiseCloseRequest(true);
        }
        #endregion
    }
}
