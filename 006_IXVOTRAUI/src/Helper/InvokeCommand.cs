/*
 * Trigger action for XAML behaviors that runs a bound ICommand when its trigger fires. By default
 * that trigger is Click on buttons and MouseLeftButtonDown on other elements. Invoke passes the
 * CommandParameter value if that property is data-bound, and otherwise the trigger's own event
 * argument. It executes only when a command is set and CanExecute returns true for that same
 * argument.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;


namespace IXVOTRA.UI.Helper
{
    /// <summary>
    /// 调用命令Action(解决事件未使用引起内存泄漏)
    /// </summary>
    [DefaultTrigger(typeof(System.Windows.Controls.Primitives.ButtonBase), typeof(Microsoft.Xaml.Behaviors.EventTrigger), "Click")]
    [DefaultTrigger(typeof(UIElement), typeof(Microsoft.Xaml.Behaviors.EventTrigger), "MouseLeftButtonDown")]
    public class InvokeCommand : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommand), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            // A CommandParameter that is set to a plain value but not bound is ignored, and the
            // event argument is used instead.
            object parameter2 = (BindingOperations.IsDataBound(this, CommandParameterProperty) ? CommandParameter : parameter);
            ICommand command = Command;
            if (command != null && command.CanExecute(parameter2))
            {
                command.Execute(parameter2);
            }
        }
    }
}
