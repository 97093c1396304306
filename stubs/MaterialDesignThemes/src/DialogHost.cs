// Stand-in for MaterialDesignThemes' DialogHost: its CloseDialogCommand closes the window that shows the dialog.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        static DialogHost()
        {
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(CloseDialogCommand, (sender, e) =>
            {
                var window = (Window)sender;
                if (e.Parameter is bool result)
                    window.DialogResult = result;
                else
                    window.Close();
                e.Handled = true;
            }));
        }
    }
}
