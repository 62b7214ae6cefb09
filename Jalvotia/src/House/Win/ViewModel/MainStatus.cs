/*
 * View model for the main window's tag tree. It builds the context menu items, and the Update,
 * Delete and Undo entries bind their enabled state to CanUpdate, CanDelete and CanRoll on this
 * object. Setting CurHT raises change notifications for those three properties and calls
 * Win.showData. The handlers open WinTag, persist through MongoHelper and rebuild the affected
 * tree node. Deleting happens in two stages: the first Delete marks the tag HasDeleted, a second
 * Delete removes it, and Undo clears the mark.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Jalvotia.Models;
using Jalvotia.House.Win.Properties;
using Jalvotia.House.Win.View;
using Jalvotia.House.Helper;
using Jalvotia.House.Models;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace Jalvotia.House.Win.ViewModel
{
  public class MainStatus : VmBase
  {
    /// <summary>
    /// Each constant matches a bool property name below. The constants serve as binding paths for
    /// the toolbar items and as the names raised by CurHT's setter, so renaming a property means
    /// changing its constant too.
    /// </summary>
    public const string PNameCanDelete = "CanDelete";
    public const string PNameCanUpdate = "CanUpdate";
    public const string PNameCanRoll = "CanRoll";

    public MainStatus(MainWindow win)
    {
      Win = win;
      ListCtxItem = new List<ToolbarItem>();
      ListCtxItem.Add(new ToolbarItem("新建标签\t(Ctrl+N)", btnNew_Click, null) { ListShortCut = new List<ShortCut>() { new ShortCut(Key.N, ModifierKeys.Control) } });
      ListCtxItem.Add(new ToolbarItem("修改标签\t(Ctrl+M)", btnUpdate_Click, null) { DataSource = this, IsEnabledPath = PNameCanUpdate, IsEnabledMode = System.Windows.Data.BindingMode.OneWay, ListShortCut = new List<ShortCut>() { new ShortCut(Key.M, ModifierKeys.Control) } });
      // Delete gets two shortcuts: Ctrl+D, and the bare Delete key, which has no modifier because
      // ShortCut's modifier parameters default to None.
      ListCtxItem.Add(new ToolbarItem("删除标签\t(Ctrl+D)", btnDel_Click, null) { DataSource = this, IsEnabledPath = PNameCanDelete, IsEnabledMode = System.Windows.Data.BindingMode.OneWay, ListShortCut = new List<ShortCut>() { new ShortCut(Key.D, ModifierKeys.Control), new ShortCut(Key.Delete) } });
      ListCtxItem.Add(new ToolbarItem("撤销删除\t(Ctrl+Z)", btnRoll_Click, null) { DataSource = this, IsEnabledPath = PNameCanRoll, IsEnabledMode = System.Windows.Data.BindingMode.OneWay, ListShortCut = new List<ShortCut>() { new ShortCut(Key.Z, ModifierKeys.Control) } });
      ListCtxItem.Add(ToolbarItem.SeparateItem);
      // This uses the Key overload, which wraps F5 in a single ShortCut with no modifiers.
      ListCtxItem.Add(new ToolbarItem("刷新\t(F5)", btnRefresh_Click, Key.F5));
    }


    private void btnNew_Click(object sender, RoutedEventArgs e)
    {
      var win = new WinTag();
      // ShowDialog returns true only when WinTag's OK button set DialogResult; Cancel or closing
      // the window skips the save.
      if (win.ShowDialog() == true)
      {
        MongoHelper.Save<HouseTag>(win.HT);
        Win.showTagItem(win.HT);
      }
    }

    private void btnUpdate_Click(object sender, RoutedEventArgs e)
    {
      var ht = CurHT;
      if (ht != null)
      {
        var win = new WinTag(ht);
        if (win.ShowDialog() == true)
        {
          // win.HT is the same instance as ht, because WinTag's OK copies the edited values back
          // into the tag it was given. The node's Tag and Header are then refreshed in place, and
          // the selection handler is re-run with null event args.
          MongoHelper.Save<HouseTag>(win.HT);
          var item = Win.tree.SelectedItem as RadTreeViewItem;
          item.Tag = win.HT;
          item.Header = win.HT.Name;
          Win.tree_SelectionChanged(sender, null);
        }
      }
    }

    private void btnDel_Click(object sender, RoutedEventArgs e)
    {
      var ht = CurHT;
      if (ht != null && MessageBox.Show("确定要删除吗？", "删除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
      {
        // The selected node is first detached from the items of the ItemsControl that owns its
        // container, and only then is the tag persisted.
        Win.RemoveItem(Win.tree.SelectedItem, ItemsControl.ItemsControlFromItemContainer((DependencyObject)Win.tree.SelectedItem).Items);
        // A tag already marked as deleted is removed for good. Otherwise it is marked, saved, and
        // given a new node from showTagItem, which becomes the selection. For example, the first
        // Delete sets HasDeleted to true and the second calls Remove.
        if (ht.HasDeleted)
        {
          MongoHelper.Remove<HouseTag>(ht);
        }
        else
        {
          ht.HasDeleted = true;
          MongoHelper.Save<HouseTag>(ht);
          Win.tree.SelectedItem = Win.showTagItem(ht);
        }
      }
    }

    /// <summary>
    /// Restore clears the flag, saves the tag and redraws the node.
    /// </summary>
    private void btnRoll_Click(object sender, RoutedEventArgs e)
    {
      var ht = CurHT;
      if (ht != null && ht.HasDeleted)
      {
        ht.HasDeleted = false;
        MongoHelper.Save<HouseTag>(ht);
        // This mirrors the soft-delete path: the old node is detached and replaced by the node
        // showTagItem returns, which is then selected.
        Win.RemoveItem(Win.tree.SelectedItem, ItemsControl.ItemsControlFromItemContainer((DependencyObject)Win.tree.SelectedItem).Items);
        Win.tree.SelectedItem = Win.showTagItem(ht);

      }
    }

    private void btnRefresh_Click(object sender, RoutedEventArgs e)
    {
      Win.showTags();
    }


    public List<ToolbarItem> ListCtxItem { get; set; }

    public MainWindow Win { get; set; }
    private HouseTag curHT;
    public HouseTag CurHT
    {
      get
      {
        return curHT;
      }
      set
      {
        // The field is set before the notifications so that the Can* getters bound to them read
        // the new tag.
        curHT = value;
        OnChanged(PNameCanDelete, PNameCanRoll, PNameCanUpdate);
        Win.showData(value);
      }
    }

    public bool CanDelete => CurHT != null;
    public bool CanUpdate => CurHT != null;
    /// <summary>
    /// Undo is enabled only for a tag that has passed the first delete stage.
    /// </summary>
    public bool CanRoll => CurHT != null && CurHT.HasDeleted;
  }
}
