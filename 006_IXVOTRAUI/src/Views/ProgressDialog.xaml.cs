/*
 * Turns a current/total count into a percentage shown on its own bar and text, binding its XAML to
 * itself. Each assignment of CurrentNumber or TotalNumber redraws the progress and shows Cancel.
 * SetCompleted forces 100% and shows OK. Cancel closes with DialogResult false, OK with true.
 */
using Configuration;
using Framework;
using System;
using System.Windows;


namespace IXVOTRA.UI.Views;
/// <summary>
/// ProgressDialog.xaml 的交互逻辑
/// </summary>
public partial class ProgressDialog : WindowBase
{
    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register(nameof(Name), typeof(string), typeof(ProgressDialog), new PropertyMetadata(string.Empty));
    public string Name
    {
        get
        {
            return (string)GetValue(NameProperty);
        }
        set
        {
            SetValue(NameProperty, value);
        }
    }
    public static readonly DependencyProperty CurrentNumberProperty =
        DependencyProperty.Register(nameof(CurrentNumber), typeof(int), typeof(ProgressDialog), new PropertyMetadata(0));
    public int CurrentNumber
    {
        get
        {
            return (int)GetValue(CurrentNumberProperty);
        }
        set
        {
            SetValue(CurrentNumberProperty, value);
            // SetProgress runs only on assignments through this property; bindings and direct
            // SetValue calls change the value without updating the bar.
            SetProgress();
        }
    }
    public static readonly DependencyProperty TotalNumberProperty =
        DependencyProperty.Register(nameof(TotalNumber), typeof(int), typeof(ProgressDialog), new PropertyMetadata(0));
    public int TotalNumber
    {
        get
        {
            return (int)GetValue(TotalNumberProperty);
        }
        set
        {
            SetValue(TotalNumberProperty, value);
            SetProgress();
        }
    }

    public ProgressDialog(string title, string message, int totalNumber) : base(false)
    {
        InitializeComponent();
        // The DataContext is the dialog itself, so its XAML binds to these properties.
        DataContext = this;
        txbTitle.Text = title;
        txbMessage.Text = message;
        // This must follow InitializeComponent because the setter's SetProgress writes to the
        // named controls; with CurrentNumber still 0 it shows 0.00.
        TotalNumber = totalNumber;
    }

    public void SetCompleted()
    {
        progressBar.Value = 100;
        txbPercent.Text = "100.00";
        txbMessage.Text = LanguageHelper.LanguageResource["LAN_Complete"];
        borderOK.Visibility = Visibility.Visible;
        borderCancel.Visibility = Visibility.Collapsed;
    }

    #region Click事件
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
        CloseWindow(false);
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
        CloseWindow(true);
    }
    #endregion

    private void SetProgress()
    {
        double schedule = 0;
        if ((CurrentNumber > 0) && (TotalNumber > 0))
            schedule = (double)(CurrentNumber - 1) / (double)TotalNumber * 100;

        // 保存两位有效数字
        schedule = Math.Round(schedule, 2);
        progressBar.Value = schedule;
        txbPercent.Text = string.Format("{0:F" + 2 + "}", schedule);
        borderOK.Visibility = Visibility.Collapsed;
        borderCancel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="result"></param>
    private void CloseWindow(bool result)
    {
        // Setting DialogResult throws InvalidOperationException unless the window was opened with
        // ShowDialog.
        DialogResult = result;
        WindowClosed(this, null);
    }

}
