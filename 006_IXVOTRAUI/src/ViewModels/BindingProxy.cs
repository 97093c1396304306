/*
 * A Freezable that carries one Data dependency property, so a binding value can be held in
 * resources and reached from elements outside the visual tree's DataContext.
 */
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Freezable requires this override so WPF can create new instances of the proxy when
        /// copying it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
