/*
 * Connects WPF elements to data: one overload binds a dependency property to a property path on a
 * source object, and the other replaces an ItemsControl's items.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace Jalvotia.Helper
{
    public static class BindingHelper
    {
        public static void Bind(this FrameworkElement fe, DependencyProperty property, string path, object dataSource, BindingMode mode = BindingMode.TwoWay)
        {
            // An empty path or a null source leaves the property as it is, with no error.
            if (string.IsNullOrEmpty(path) || dataSource == null) return;
            Binding b = new Binding(path);
            b.Source = dataSource;
            b.Mode = mode;
            fe.SetBinding(property, b);
        }

        public static void Bind(ItemsControl ic, System.Collections.IEnumerable  source)
        {
            if (ic != null)
            {
                // Clearing the source first makes the control rebuild its items even when the same
                // collection is passed again.
                ic.ItemsSource = null;
                ic.ItemsSource = source;
            }
        }
    }
}
