/*
 * Row-style control whose appearance is driven by dependency properties for the icon, name,
 * sub-content, switch, arrow and corner radius. It runs a bound command when the left mouse button
 * is released over it. The constructor subscribes the release handler. That handler reads
 * MouseUpCommand and CommandParameter at click time, so bindings can change either value at any
 * point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;

public class ParamInfoControl : ContentControl
{
    public ParamInfoControl()
    {
        // The preview (tunnelling) event reaches this control before its children do, so the
        // command still runs when a child handles the ordinary bubbling MouseUp.
        PreviewMouseLeftButtonUp += ParamInfoControl_PreviewMouseLeftButtonUp;
    }

    #region Dependency Properties 
    /// <summary>
    /// The default is null, and with no command a release does nothing.
    /// </summary>
    public static readonly DependencyProperty MouseUpCommandProperty =
            DependencyProperty.Register("MouseUpCommand", typeof(ICommand), typeof(ParamInfoControl), new PropertyMetadata(null));
    public ICommand MouseUpCommand
    {
        get { return (ICommand)GetValue(MouseUpCommandProperty); }
        set { SetValue(MouseUpCommandProperty, value); }
    }
    /// <summary>
    /// The default is an empty string rather than null, so an unset parameter reaches CanExecute
    /// and Execute as "".
    /// </summary>
    public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ParamInfoControl), new PropertyMetadata(string.Empty));
    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }

    /// <summary>
    /// Stored as text rather than as a CornerRadius. The default gives all four corners a radius of
    /// 8.
    /// </summary>
    public static readonly DependencyProperty StrCornerRadiusProperty =
            DependencyProperty.Register("StrCornerRadius", typeof(string), typeof(ParamInfoControl), new PropertyMetadata("8,8,8,8"));
    public string StrCornerRadius
    {
        get { return (string)GetValue(StrCornerRadiusProperty); }
        set { SetValue(StrCornerRadiusProperty, value); }
    }
    public static readonly DependencyProperty LeftIconProperty =
       DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(ParamInfoControl), new PropertyMetadata(null));
    public FrameworkElement LeftIcon
    {
        get { return (FrameworkElement)GetValue(LeftIconProperty); }
        set { SetValue(LeftIconProperty, value); }
    }
    /// <summary>
    /// Only this visibility flag defaults to true; the other IsShow flags and IsOpen start out
    /// false.
    /// </summary>
    public static readonly DependencyProperty IsShowLeftIconProperty =
       DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(true));
    public bool IsShowLeftIcon
    {
        get { return (bool)GetValue(IsShowLeftIconProperty); }
        set { SetValue(IsShowLeftIconProperty, value); }
    }
    public static readonly DependencyProperty ItemNameProperty =
       DependencyProperty.Register("ItemName", typeof(string), typeof(ParamInfoControl), new PropertyMetadata(string.Empty));
    public string ItemName
    {
        get { return (string)GetValue(ItemNameProperty); }
        set { SetValue(ItemNameProperty, value); }
    }
    public static readonly DependencyProperty IsShowSplitOfflineProperty =
        DependencyProperty.Register("IsShowSplitOffline", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(false));
    public bool IsShowSplitOffline
    {
        get { return (bool)GetValue(IsShowSplitOfflineProperty); }
        set { SetValue(IsShowSplitOfflineProperty, value); }
    }
    public static readonly DependencyProperty SubContentProperty =
        DependencyProperty.Register("SubContent", typeof(FrameworkElement), typeof(ParamInfoControl), new PropertyMetadata(null));
    public FrameworkElement SubContent
    {
        get { return (FrameworkElement)GetValue(SubContentProperty); }
        set { SetValue(SubContentProperty, value); }
    }
    public static readonly DependencyProperty IsShowSwitchProperty =
        DependencyProperty.Register("IsShowSwitch", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(false));
    public bool IsShowSwitch
    {
        get { return (bool)GetValue(IsShowSwitchProperty); }
        set { SetValue(IsShowSwitchProperty, value); }
    }
    /// <summary>
    /// A plain stored flag that nothing in this class reads or changes.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register("IsOpen", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(false));
    public bool IsOpen
    {
        get { return (bool)GetValue(IsOpenProperty); }
        set { SetValue(IsOpenProperty, value); }
    }
    public static readonly DependencyProperty IsShowRightArrowProperty =
        DependencyProperty.Register("IsShowRightArrow", typeof(bool), typeof(ParamInfoControl), new PropertyMetadata(false));
    public bool IsShowRightArrow
    {
        get { return (bool)GetValue(IsShowRightArrowProperty); }
        set { SetValue(IsShowRightArrowProperty, value); }
    }
    #endregion Dependency properties

    /// <summary>
    /// The handler leaves e.Handled untouched, so the release keeps routing to the children and to
    /// any other listeners.
    /// </summary>
    private void ParamInfoControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (MouseUpCommand is null)
        {
            return;
        }

        // Execute runs only when CanExecute accepts the same parameter, so a disabled command
        // silently ignores the click.
        if (MouseUpCommand.CanExecute(CommandParameter))
        {
            MouseUpCommand.Execute(CommandParameter);
        }
    }
}
