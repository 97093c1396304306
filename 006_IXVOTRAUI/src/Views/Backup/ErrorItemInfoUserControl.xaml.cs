/*
 * Presents one error item through bindable texts and a list of RangeError entries, and turns
 * left-button releases into bound commands. A release on the outer grid runs MouseUpCommand with
 * CommandParameter, but only in add status. A release on a range-error row passes that row's
 * RangeError to SelectErrorChangedCommand. RangeError is the observable entry behind those rows:
 * its RangeText and ErrorText are rebuilt from limits, unit, error value and IsAbsError on every
 * read. Its ToString gives either that pair or, for custom entries, a localized action label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MaterialDesignThemesBase;
using System.Collections.ObjectModel;
using Configuration;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// ErrorItemInfoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorItemInfoUserControl : UserControl
    {
        public ErrorItemInfoUserControl() => InitializeComponent();

        /// <summary>
        /// MouseUpCommand runs on a left-button release over the grid, with CommandParameter as its
        /// argument, and only while IsAddStatus is true.
        /// </summary>
        public static readonly DependencyProperty MouseUpCommandProperty =
            DependencyProperty.Register("MouseUpCommand", typeof(ICommand), typeof(ErrorItemInfoUserControl), new PropertyMetadata(null));

        public ICommand MouseUpCommand
        {
            get { return (ICommand)GetValue(MouseUpCommandProperty); }
            set { SetValue(MouseUpCommandProperty, value); }
        }

        /// <summary>
        /// CommandParameter is a string, empty by default, and is passed unchanged to both
        /// CanExecute and Execute of MouseUpCommand.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(string), typeof(ErrorItemInfoUserControl), new PropertyMetadata(string.Empty));

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// SelectErrorChangedCommand receives the RangeError of the row that was released; while it
        /// is null those releases do nothing.
        /// </summary>
        public static readonly DependencyProperty SelectErrorChangedCommandProperty =
        DependencyProperty.Register("SelectErrorChangedCommand", typeof(ICommand), typeof(ErrorItemInfoUserControl), new PropertyMetadata(null));

        public ICommand SelectErrorChangedCommand
        {
            get { return (ICommand)GetValue(SelectErrorChangedCommandProperty); }
            set { SetValue(SelectErrorChangedCommandProperty, value); }
        }

        public static readonly DependencyProperty ItemNameProperty =
        DependencyProperty.Register("ItemName", typeof(string), typeof(ErrorItemInfoUserControl), new PropertyMetadata(string.Empty));

        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        public static readonly DependencyProperty SubNameProperty =
        DependencyProperty.Register("SubName", typeof(string), typeof(ErrorItemInfoUserControl), new PropertyMetadata(string.Empty));

        public string SubName
        {
            get { return (string)GetValue(SubNameProperty); }
            set { SetValue(SubNameProperty, value); }
        }

        public static readonly DependencyProperty RangeTextProperty =
        DependencyProperty.Register("RangeText", typeof(string), typeof(ErrorItemInfoUserControl), new PropertyMetadata(string.Empty));

        public string RangeText
        {
            get { return (string)GetValue(RangeTextProperty); }
            set { SetValue(RangeTextProperty, value); }
        }

        public static readonly DependencyProperty ErrorTextProperty =
        DependencyProperty.Register("ErrorText", typeof(string), typeof(ErrorItemInfoUserControl), new PropertyMetadata(string.Empty));

        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        /// <summary>
        /// IsAddStatus defaults to false, so MouseUpCommand stays idle until a binding or caller
        /// sets it to true.
        /// </summary>
        public static readonly DependencyProperty IsAddStatusProperty =
        DependencyProperty.Register("IsAddStatus", typeof(bool), typeof(ErrorItemInfoUserControl), new PropertyMetadata(false));

        public bool IsAddStatus
        {
            get { return (bool)GetValue(IsAddStatusProperty); }
            set { SetValue(IsAddStatusProperty, value); }
        }

        public static readonly DependencyProperty RangeErrorListProperty =
        DependencyProperty.Register("RangeErrorList", typeof(ObservableCollection<RangeError>), typeof(ErrorItemInfoUserControl), new PropertyMetadata(new ObservableCollection<RangeError>()));

        public ObservableCollection<RangeError> RangeErrorList
        {
            get { return (ObservableCollection<RangeError>)GetValue(RangeErrorListProperty); }
            set { SetValue(RangeErrorListProperty, value); }
        }

        public static readonly DependencyProperty SelectRangeErrorProperty =
        DependencyProperty.Register("SelectRangeError", typeof(RangeError), typeof(ErrorItemInfoUserControl), new PropertyMetadata(new RangeError()));

        public RangeError SelectRangeError
        {
            get { return (RangeError)GetValue(SelectRangeErrorProperty); }
            set { SetValue(SelectRangeErrorProperty, value); }
        }

        /// <summary>
        /// A missing command or a non-add state returns early; the key tone plays only when
        /// CanExecute passes and UserConfig enables it, and then the command executes, so a refused
        /// command stays silent.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MouseUpCommand == null || !IsAddStatus)
            {
                return;
            }

            if (this.MouseUpCommand.CanExecute(CommandParameter))
            {
                if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
                this.MouseUpCommand.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// Expects the sender to be a Grid whose Tag holds the row's RangeError; any other sender
        /// or tag makes the cast throw. CanExecute is checked before Execute.
        /// </summary>
        private void gdRangeError_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RangeError rangeError = (RangeError)(sender as Grid).Tag;
            if (SelectErrorChangedCommand != null && SelectErrorChangedCommand.CanExecute(rangeError))
            {
                SelectErrorChangedCommand.Execute(rangeError);
            }
        }
    }

    #region 误差数据源

    /// <summary>
    /// Observable entry for one range-and-error pair; SetProperty raises change notification only
    /// when the stored value actually changes.
    /// </summary>
    public class RangeError : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// 误差显示名称
        /// </summary>
        public string ContentKey { get; set; } = string.Empty;

        /// <summary>
        /// The getter always rebuilds the text from the two limits and UnitName, e.g. limits 0 and
        /// 100 with "kPa" give "(0~100) kPa"; an assigned value is stored in _RangeText and raises
        /// notification, but the getter does not return it.
        /// </summary>
        private string _RangeText = string.Empty;
        /// <summary>
        /// 量程
        /// </summary>
        public string RangeText
        {
            get
            {
                string str = "(" + this.RangeLowLimit.ToString() + "~" + this.RangeUpperLimit.ToString() + ") " + UnitName;
                return str;
            }
            set { SetProperty(ref _RangeText, value); }
        }

        private double _RangeLowLimit = 0;
        /// <summary>
        /// 量程下限
        /// </summary>
        public double RangeLowLimit
        {
            get { return _RangeLowLimit; }
            set { SetProperty(ref _RangeLowLimit, value); }
        }

        private double _RangeUpperLimit = 0;
        /// <summary>
        /// 量程上限
        /// </summary>
        public double RangeUpperLimit
        {
            get { return _RangeUpperLimit; }
            set { SetProperty(ref _RangeUpperLimit, value); }
        }

        private int _UnitId = -1;
        /// <summary>
        /// 单位
        /// </summary>
        public int UnitId
        {
            get { return _UnitId; }
            set { SetProperty(ref _UnitId, value); }
        }

        private string _UnitName = string.Empty;
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            get { return _UnitName; }
            set { SetProperty(ref _UnitName, value); }
        }

        /// <summary>
        /// 是否绝对误差    
        /// </summary>
        public bool IsAbsError { get; set; } = false;

        private double _ErrorValue = 0;
        /// <summary>
        /// 误差值
        /// </summary>
        public double ErrorValue
        {
            get { return _ErrorValue; }
            set { SetProperty(ref _ErrorValue, value); }
        }

        /// <summary>
        /// Built on each read: NaN shows as "------", and the suffix is UnitName for absolute
        /// errors or "%FS" for relative ones, so a relative 0.5 reads "0.5%FS" and an absolute NaN
        /// with "kPa" reads "------kPa"; assignments only raise notification.
        /// </summary>
        private string _ErrorText = string.Empty;
        /// <summary>
        /// 误差文本
        /// </summary>
        public string ErrorText
        {
            get
            {
                object errStr = double.IsNaN(this.ErrorValue) ? "------" : (object)this.ErrorValue;
                return errStr + (IsAbsError ? UnitName : "%FS");
            }
            set { SetProperty(ref _ErrorText, value); }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; } = 0;
        /// <summary>
        /// 用于控制添加量控件的显示和隐藏
        /// </summary>
        public bool IsAddStatus { get; set; } = true;

        /// <summary>
        /// 主要用于区分自定义的误差对象 
        /// </summary>
        public bool IsCustomError { get; set; } = false;

        /// <summary>
        /// Standard entries join the two texts, e.g. "(0~100) kPa, 0.5%FS". Custom entries map
        /// ContentKey to a localized label: "Delete" gives the relative-error label in add status
        /// and the delete label otherwise, "Edit" gives the absolute-error or edit label the same
        /// way, and any other key yields an empty string.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            if (!this.IsCustomError)
            {
                str = this.RangeText + ", " + this.ErrorText;
            }
            else
            {
                var language = LanguageHelper.LanguageResource;
                if (String.Equals(ContentKey, "Delete"))
                    str = this.IsAddStatus ? language["LAN_RelativeError"] : language["LAN_Delete"];
                else if (String.Equals(ContentKey, "Edit"))
                    str = this.IsAddStatus ? language["LAN_AbsoluteError"] : language["LAN_Edit"];
            }
            return str;
        }

        /// <summary>
        /// Pushes freshly built texts through the setters so bindings hear about changed limits,
        /// unit or error value; this path formats ErrorValue directly, without the "------"
        /// placeholder the ErrorText getter uses for NaN.
        /// </summary>
        public void RefreshRangeError()
        {
            this.RangeText = "(" + this.RangeLowLimit.ToString() + "~" + this.RangeUpperLimit.ToString() + ") " + UnitName;
            this.ErrorText = this.ErrorValue.ToString() + (IsAbsError ? UnitName : "%FS");
        }
    }

    #endregion

}
