/*
 * Describes one toolbar or menu entry, or a separator, and lazily builds a Telerik button (Btn) or
 * a menu item (Item) from it, caching each after its first build. The IsEnabled, Visibility and
 * IsChecked states are bound by path to DataSource with the chosen BindingMode. Shortcut matching
 * scans ListShortCut, so callers test key presses through HaveThisShortcutKey. All properties must
 * be set before Btn or Item is first read, because later changes do not reach the cached controls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

using Jalvotia.Helper;
using Jalvotia.House.Helper;

namespace Jalvotia.Models
{
  public class ToolbarItem : VmBase
  {
    private ButtonBase btn;
    private RadMenuItem item;

    /// <summary>
    /// Each access returns a new separator, so each one gets its own cached menu item. The
    /// separator constructor leaves Text, ListShortCut and the bindings unset, and a null
    /// ListShortCut makes the shortcut checks return false.
    /// </summary>
    public static ToolbarItem SeparateItem => new ToolbarItem(true);
    #region Constructors

    public ToolbarItem() { }

    /// <summary>
    /// Sets the defaults of black text and TwoWay binding for IsChecked and IsEnabled. A given key
    /// becomes a single ShortCut with no modifiers, so Key.F5 matches F5 however the modifier keys
    /// are held.
    /// </summary>
    public ToolbarItem(object text, RoutedEventHandler clickEvent = null, Key? key = null)
    {
      Foreground = Colors.Black;
      IsCheckMode = BindingMode.TwoWay;
      IsEnabledMode = BindingMode.TwoWay;

      Text = text;
      ClickEvent = clickEvent;
      ListShortCut = new List<ShortCut>();
      if (key != null)
        ListShortCut.Add(new ShortCut(key.Value));
    }
    private ToolbarItem(bool isSeparate)
    {
      IsSeparate = isSeparate;
    }

    public ToolbarItem(object text, string tooltip, RoutedEventHandler clickEvent = null, Key? key = null) : this(text, clickEvent, key)
    {
      Tooltip = tooltip;
    }

    /// <summary>
    /// The command variant leaves ClickEvent null, so the controls act through Command alone.
    /// </summary>
    public ToolbarItem(object text, DelegateCommand command, Key? key = null)
    {
      Foreground = Colors.Black;
      IsCheckMode = BindingMode.TwoWay;
      IsEnabledMode = BindingMode.TwoWay;

      Text = text;
      ClickCommand = command;
      ListShortCut = new List<ShortCut>();
      if (key != null)
        ListShortCut.Add(new ShortCut(key.Value));
    }
    #endregion

    #region Properties
    public List<ToolbarItem> ListInnerItem { get; set; }
    public object Text { get; set; }

    public string Tooltip { get; set; }

    public bool IsSeparate { get; private set; }

    public List<ShortCut> ListShortCut { get; set; }
    public string IsEnabledPath { get; set; }
    public BindingMode IsEnabledMode { get; set; }
    public string IsVisiblePath { get; set; }
    public BindingMode IsVisibleMode { get; set; }
    public bool CanChecked { get; set; }
    public string IsCheckedPath { get; set; }
    public BindingMode IsCheckMode { get; set; }
    public object DataSource { get; set; }
    public object Tag { get; set; }
    public Color Foreground { get; set; }
    public RoutedEventHandler ClickEvent { get; set; }
    public DelegateCommand ClickCommand { get; set; }
    public bool IsRadio { get; set; }
    #endregion

    #region Public Methods
    /// <summary>
    /// Returns true at the first shortcut that matches, and false when the list is null or empty.
    /// The two overloads differ only in whether they take an int code or a Key.
    /// </summary>
    public virtual bool HaveThisShortcutKey(int keyCode)
    {
      if (ListShortCut != null && ListShortCut.Count > 0)
      {
        foreach (var keyItem in ListShortCut)
        {
          if (keyItem.IsKeyPressed(keyCode))
            return true;
        }
      }
      return false;
    }

    public virtual bool HaveThisShortcutKey(Key key)
    {
      if (ListShortCut != null && ListShortCut.Count > 0)
      {
        foreach (var keyItem in ListShortCut)
        {
          if (keyItem.IsKeyPressed(key))
            return true;
        }
      }
      return false;
    }
    #endregion

    #region Control Initializer
    /// <summary>
    /// IsRadio takes precedence over CanChecked: RadRadioButton, then RadToggleButton, otherwise a
    /// plain RadButton.
    /// </summary>
    public ButtonBase Btn
    {
      get
      {
        if (btn == null)
        {
          if (IsRadio)
          {
            var btnRadio = new RadRadioButton()
            {
              IsThreeState = false
            };
            // IsChecked is bound only when a path is given, so a radio or toggle button without
            // one keeps its own checked state.
            if (!string.IsNullOrEmpty(IsCheckedPath))
              btnRadio.Bind(RadioButton.IsCheckedProperty, IsCheckedPath, DataSource, IsCheckMode);
            btn = btnRadio;
          }
          else
          {
            if (CanChecked)
            {
              var btnToggle = new RadToggleButton()
              {
                IsThreeState = false
              };
              if (!string.IsNullOrEmpty(IsCheckedPath))
                btnToggle.Bind(ToggleButton.IsCheckedProperty, IsCheckedPath, DataSource, IsCheckMode);
              btn = btnToggle;
            }
            else
            {
              btn = new RadButton();
            }

          }
          btn.MinWidth = 45;
          btn.FontSize = 14;
          btn.Content = Text;
          btn.IsTabStop = false;

          // The delegate is subscribed as it stands at build time, so assigning ClickEvent later
          // has no effect on the button.
          if (ClickEvent != null)
            btn.Click += ClickEvent;

          btn.Foreground = new SolidColorBrush(Foreground);
          // Putting this item in Tag lets a click handler get back to the ToolbarItem from the
          // sender.
          btn.Tag = this;
          btn.Margin = new Thickness(0, 0, 0, 1);

          btn.Bind(Button.IsEnabledProperty, IsEnabledPath, DataSource, IsEnabledMode);
          btn.Bind(Button.VisibilityProperty, IsVisiblePath, DataSource, IsVisibleMode);

          ToolTipService.SetToolTip(btn, Tooltip);

          // Command and Click can both be set, in which case a click triggers both.
          btn.Command = ClickCommand;
        }

        return btn;
      }
    }

    public RadMenuItem Item
    {
      get
      {
        if (item == null)
        {
          item = new RadMenuItem();
          // A separator gets only IsSeparator, with no header, bindings or handlers.
          if (IsSeparate)
            item.IsSeparator = true;
          else
          {
            item.Header = this.Text;
            item.VerticalContentAlignment = VerticalAlignment.Center;

            item.IsCheckable = CanChecked;
            item.Foreground = new SolidColorBrush(Foreground);

            item.Bind(RadMenuItem.IsCheckedProperty, IsCheckedPath, DataSource, IsCheckMode);
            item.Bind(RadMenuItem.VisibilityProperty, IsVisiblePath, DataSource, IsVisibleMode);

            item.Margin = new Thickness(0);

            // The lambda reads ClickEvent at click time, so unlike Btn, the menu item follows any
            // later reassignment.
            if (ClickEvent != null)
              item.Click += (s, e) =>
              {
                ClickEvent(s, e);
              };
            item.Command = ClickCommand;
            // Button.IsEnabledProperty is the IsEnabled property inherited from UIElement, so it
            // applies to the menu item as well.
            item.Bind(Button.IsEnabledProperty, IsEnabledPath, DataSource, IsEnabledMode);

            // Each child builds its own Item, which nests submenus recursively.
            if (ListInnerItem != null)
              ListInnerItem.ForEach(x => item.Items.Add(x.Item));

            ToolTipService.SetToolTip(item, Tooltip);
          }
        }
        return item;
      }
    }
    #endregion
  }
}
