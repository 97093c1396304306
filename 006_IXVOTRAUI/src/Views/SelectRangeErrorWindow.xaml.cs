/*
 * Holds a list of range errors and reports which index the user picks. SelectItemCommand passes
 * the chosen index to CalculateErrorAction, when one is set, and closes with DialogResult true.
 * Releasing the left button over the grid closes with false and reports nothing.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVOTRA.UI.Views;
/// <summary>
/// SelectRangeErrorWindow.xaml 的交互逻辑
/// </summary>
public partial class SelectRangeErrorWindow : RangeWindowBase
{
    public static readonly DependencyProperty RangeListProperty =
        DependencyProperty.Register(nameof(RangeList), typeof(ObservableCollection<CompositeErrorCalculationViewModel.RangeError>), typeof(SelectRangeErrorWindow), new PropertyMetadata(new ObservableCollection<CompositeErrorCalculationViewModel.RangeError>()));
    public ObservableCollection<CompositeErrorCalculationViewModel.RangeError> RangeList
    {
        get
        {
            return (ObservableCollection<CompositeErrorCalculationViewModel.RangeError>)GetValue(RangeListProperty);
        }
        set
        {
            SetValue(RangeListProperty, value);
        }
    }
    public static readonly DependencyProperty TopMarginProperty =
        DependencyProperty.Register(nameof(TopMargin), typeof(double), typeof(SelectRangeErrorWindow), new PropertyMetadata(110d));
    public double TopMargin
    {
        get
        {
            return (double)GetValue(TopMarginProperty);
        }
        set
        {
            SetValue(TopMarginProperty, value);
        }
    }
    public static readonly DependencyProperty RangeListTopMarginProperty =
        DependencyProperty.Register(nameof(RangeListTopMargin), typeof(double), typeof(SelectRangeErrorWindow), new PropertyMetadata(220d));
    public double RangeListTopMargin
    {
        get
        {
            return (double)GetValue(RangeListTopMarginProperty);
        }
        set
        {
            SetValue(RangeListTopMarginProperty, value);
        }
    }
    public static readonly DependencyProperty IsCustomProperty =
        DependencyProperty.Register(nameof(IsCustom), typeof(bool), typeof(SelectRangeErrorWindow), new PropertyMetadata(false));
    public bool IsCustom
    {
        get
        {
            return (bool)GetValue(IsCustomProperty);
        }
        set
        {
            SetValue(IsCustomProperty, value);
        }
    }
    public IRelayCommand SelectItemCommand { get; private set; }
    /// <summary>
    /// Public field set by the caller; if it is left null, selecting an item only closes the
    /// window.
    /// </summary>
    public Action<int> CalculateErrorAction;

    public SelectRangeErrorWindow()
    {
        InitializeComponent();

        // The command expects an int parameter, the selected index, and hands it to SelectItem.
        SelectItemCommand = new RelayCommand<int>(SelectItem);
    }

    private void SelectItem(int index)
    {
        if (CalculateErrorAction != null)
        {
            CalculateErrorAction.Invoke(index);
        }
        CloseWindow(true);
    }

    private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Preview events tunnel from the grid downward, so this runs before child controls see the
        // button release.
        CloseWindow(false);
    }

    private void CloseWindow(bool result)
    {
        // Setting DialogResult throws InvalidOperationException unless the window was opened with
        // ShowDialog.
        DialogResult = result;
        WindowClosed(this, null);
    }
}
