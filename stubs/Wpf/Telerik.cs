// Stand-in for the Telerik UI for WPF controls that Jalvotia uses (Telerik is not to be had
// here): only the types and members the program calls, built on WPF's own controls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.Navigation")]

namespace Telerik.Windows
{
    public static class ParentOfTypeExtensions
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null.
        /// </summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var p = VisualTreeHelper.GetParent(element); p != null; p = VisualTreeHelper.GetParent(p))
                if (p is T) return (T)p;
            return null;
        }
    }
}

namespace Telerik.Windows.Controls
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;

        public DelegateCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <summary>
        /// This stub takes no can-execute test: every command is always enabled and handlers given
        /// to CanExecuteChanged are dropped, unlike Telerik's DelegateCommand, which can take a
        /// can-execute predicate.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }

    public class RadButton : Button { }

    public class RadToggleButton : ToggleButton { }

    public class RadRadioButton : RadioButton { }

    public class RadMenuItem : MenuItem
    {
        private bool isSeparator;

        /// <summary>
        /// A separator entry shows a line and takes no clicks.
        /// </summary>
        public bool IsSeparator
        {
            get { return isSeparator; }
            set
            {
                isSeparator = value;
                // Turning IsSeparator off sets Header to null, so a header set earlier is lost;
                // Telerik's RadMenuItem keeps its header.
                Header = value ? new Separator { MinWidth = 100 } : null;
                IsHitTestVisible = !value;
            }
        }
    }

    public class RadTreeViewItem : TreeViewItem { }

    public class RadTreeView : TreeView
    {
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Setting an item selects it.
        /// </summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                // Only a TreeViewItem container gets selected here, and any other value, such as a
                // data item, is ignored, unlike Telerik's RadTreeView, which also selects data
                // items.
                var item = value as TreeViewItem;
                if (item != null) item.IsSelected = true;
            }
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent,
                new[] { e.OldValue }, new[] { e.NewValue }));
        }
    }

    public class GridViewColumn : DataGridTemplateColumn { }

    /// <summary>
    /// The rows come from a copy of ItemsSource, so Items.Remove takes a row out of the grid.
    /// </summary>
    public class RadGridView : DataGrid
    {
        public new IEnumerable ItemsSource
        {
            get { return base.ItemsSource; }
            set { base.ItemsSource = value == null ? null : new ObservableCollection<object>(value.Cast<object>()); }
        }

        public new IList Items => (IList)base.ItemsSource ?? base.Items;

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();
    }

    public class RadDataPager : Control
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IEnumerable), typeof(RadDataPager));

        public IEnumerable Source
        {
            get { return (IEnumerable)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : DataGridRow { }
}

namespace Telerik.Windows.Controls.Navigation
{
    /// <summary>
    /// The attached ContextMenu makes the menu the element's context menu.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        public static new readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(ContextMenu), typeof(RadContextMenu),
            new PropertyMetadata((d, e) => ((FrameworkElement)d).ContextMenu = (ContextMenu)e.NewValue));

        public static ContextMenu GetContextMenu(DependencyObject element) => (ContextMenu)element.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject element, ContextMenu value) => element.SetValue(ContextMenuProperty, value);
    }
}
