/*
 * Shows stored house listings in a grid, lets the user favourite or soft-delete them, and
 * downloads fresh listings in the background. A five-minute timer (or the download button) starts
 * one BackgroundWorker: DoWork fetches listings through getData, and RunWorkerCompleted merges
 * them with stored records and saves them through MongoHelper. Selecting a tree node copies its
 * HouseTag into Status.CurHT. The context-menu items in Status.ListCtxItem serve both the grid
 * menu and the keyboard shortcuts. Closing or minimising only hides the window to the tray icon,
 * so trayExit_Click is the one handler here that ends the application.
 */
using Hardcodet.Wpf.TaskbarNotification;
using Jalvotia.House.Helper;
using Jalvotia.House.Models;
using Jalvotia.House.Models.Info;
using Jalvotia.House.Win.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Navigation;


namespace Jalvotia.House.Win.View
{
    using Jalvotia.House.Models.Site;
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared by the timer and the download button; both check IsBusy first, so downloads never
        /// overlap.
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Null until the Loaded handler runs, because it needs the grid to exist.
        /// </summary>
        private RadGridViewSettings settings = null;
        public MainStatus Status { get; private set; }

        public MainWindow()
        {
            this.InitializeComponent();
            this.Status = new MainStatus(this);
            // Tree nodes carry their filter in Tag: Empty for the all-listings node, and a tag
            // with FavTag.Fav for the favourites node.
            treeAll.Tag = HouseTag.Empty;
            treeFav.Tag = new HouseTag() { FavTag = FavTag.Fav };
            // The menu is rebuilt from Status.ListCtxItem, the same list that MainWindow_KeyDown
            // searches for shortcut keys.
            this.ctx.Items.Clear();
            this.Status.ListCtxItem.ForEach(x => ctx.Items.Add(x.Item));

            this.timer.Tick += timer_Tick;
            this.timer.Interval = new TimeSpan(0, 5, 0);
            this.bw.DoWork += bw_DoWork;
            this.bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            this.KeyDown += MainWindow_KeyDown;
            // A DispatcherTimer first ticks after one full interval, so the first automatic
            // download comes five minutes after load.
            this.Loaded += (s, e) =>
            {
                this.settings = new RadGridViewSettings(this.rgv);
                this.settings.LoadState();
                this.showTags();
                this.timer.Start();
            };
            this.Closing += (s, e) =>
            {
                // Cancelling the close keeps the process and the tray icon alive; the balloon
                // tells the user the collector is still running.
                e.Cancel = true;
                this.Hide();
                this.tb.ShowBalloonTip("", "房产信息采集器仍旧在这里运行。", BalloonIcon.Info);
            };
            this.StateChanged += (s, e) =>
            {
                if (this.WindowState == System.Windows.WindowState.Minimized)
                    this.Hide();
            };
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the first item that owns the key runs, and it gets null event args.
            var tool = this.Status.ListCtxItem.FirstOrDefault(x => x.HaveThisShortcutKey(e.Key));
            if (tool != null)
                tool.ClickEvent(sender, null);
        }

        #region Common

        /// <summary>
        /// Rebuilds only the tag and deleted-tag branches from every stored HouseTag; the all and
        /// favourites nodes stay. If nothing is selected, the favourites node is selected.
        /// </summary>
        internal void showTags()
        {
            this.treeDeleted.Items.Clear();
            this.treeTags.Items.Clear();
            var list = MongoHelper.FindAll<HouseTag>().ToList();
            if (list != null && list.Count > 0)
            {
                list.ForEach(ht => showTagItem(ht));
            }
            if (this.tree.SelectedItem == null)
                this.tree.SelectedItem = treeFav;

        }

        /// <summary>
        /// Returns null for a null tag. Storing the HouseTag in Tag lets tree_SelectionChanged
        /// recover it.
        /// </summary>
        internal RadTreeViewItem showTagItem(HouseTag ht)
        {
            if (ht == null)
                return null;
            var item = new RadTreeViewItem() { Header = ht.Name, Tag = ht };
            if (ht.HasDeleted)
                this.treeDeleted.Items.Add(item);
            else
                this.treeTags.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Merges the download: stored records that are not deleted and differ are updated in place
        /// and appended; new ones go to the front; deleted or unchanged ones are skipped. For
        /// example, [A new, B changed, C same] reverses to [C,B,A], which yields [A,B], reported as
        /// 2 with 1 updated.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            showStatus("正在保存新下载的数据...", true);
            int updateCount = 0;
            var listHouse = new List<HouseInfo>();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var data = e.Result as List<HouseInfo>;
                if (data != null && data.Count > 0)
                {
                    var json = new MongoJson();
                    // Reverse changes the result list itself, and Insert(0) then restores the
                    // download's order for new records.
                    data.Reverse();
                    data.ForEach(x =>
                    {
                        var model = DataHelper.FindOne(x);
                        if (model != null)
                        {
                            if (!model.HasDeleted && !x.IsSame(model))
                            {                                
                                json.Copy(model, x);
                                listHouse.Add(model);
                                updateCount++;
                            }
                        }
                        else
                        {
                            listHouse.Insert(0, x);
                        }
                    });
                }
                // Runs even when the list is empty, including after a failed download.
                MongoHelper.Save<HouseInfo>(listHouse);
                showStatus(string.Format("供下载{0}条数据，其中更新{1}条", listHouse.Count, updateCount), true);
            }));
        }

        /// <summary>
        /// Runs on the worker thread; showStatus is usable here because it marshals through the
        /// status bar's dispatcher.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            showStatus("正在下载新的数据...", true);
            e.Result = getData();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Any exception during the download becomes an empty list, so the completion handler saves
        /// nothing and reports zero.
        /// </summary>
        List<HouseInfo> getData()
        {
            List<HouseInfo> data = null;
            try
            {
                data = SiteSoufan2.Instance.GetData();
            }
            catch
            {
                data = new List<HouseInfo>();
            }

            return data;
        }

        /// <summary>
        /// Nodes without a Tag leave the current filter unchanged.
        /// </summary>
        internal void tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tvi = this.tree.SelectedItem as RadTreeViewItem;
            if (tvi != null && tvi.Tag != null)
            {
                this.Status.CurHT = tvi.Tag as HouseTag;
            }
        }

        /// <summary>
        /// Clears the grid before querying DataHelper.Find with the tag, which is passed through
        /// even when null.
        /// </summary>
        internal void showData(HouseTag ht = null)
        {
            this.showStatus("正在获取数据...");
            this.rgv.ItemsSource = null;
            this.rgv.ItemsSource = DataHelper.Find(ht);
            this.showStatus();
        }

        /// <summary>
        /// isDownload picks the download cell; otherwise the general cell gets the text, which
        /// defaults to the ready message.
        /// </summary>
        internal void showStatus(string status = "就绪", bool isDownload = false)
        {
            this.statusBar.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(isDownload)
                    this.sbiDownload.Content = status;
                else
                    this.sbiStatus.Content = status;
            }));            
        }

        internal void RemoveItem(object item, ItemCollection ic)
        {
            if (ic.Contains(item))
                ic.Remove(item);
        }

        /// <summary>
        /// Assigns the current tag to itself; whatever refresh follows is left to the CurHT setter.
        /// </summary>
        private void btnReload_Click(object sender, RoutedEventArgs e)
        {
            this.Status.CurHT = this.Status.CurHT;
        }

        /// <summary>
        /// Deletes softly: flags HasDeleted, saves, then removes the rows from the grid. Rows are
        /// collected first because removing them changes the SelectedItems being enumerated.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.rgv.SelectedItems.Count == 0)
                return;

            if (MessageBox.Show("确实要删除选中的楼盘信息吗？", "删除", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {

                var ld = new List<HouseInfo>();
                foreach (HouseInfo h in this.rgv.SelectedItems)
                {
                    h.HasDeleted = true;
                    ld.Add(h);
                }

                MongoHelper.Save<HouseInfo>(ld);

                ld.ForEach(x => rgv.Items.Remove(x));
            }
        }

        private void btnDiagram_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Flips each selected row on its own, so a mixed selection swaps states row by row.
        /// </summary>
        private void btnHeart_Click(object sender, RoutedEventArgs e)
        {
            if (this.rgv.SelectedItems.Count == 0)
                return;

            var ld = new List<HouseInfo>();
            foreach (HouseInfo h in this.rgv.SelectedItems)
            {
                h.IsFav = !h.IsFav;
                ld.Add(h);
            }

            MongoHelper.Save<HouseInfo>(ld);

            // Only a view that filters on the favourite flag loses the flipped rows.
            if (this.Status.CurHT.FavTag != FavTag.All)
                ld.ForEach(x => rgv.Items.Remove(x));
        }

        private void btnPhone_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Manual download; a click while a download is running is ignored.
        /// </summary>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (!bw.IsBusy) bw.RunWorkerAsync();
        }
        /// <summary>
        /// Toggles the favourite flag of the clicked row's listing and saves only that record; the
        /// row stays in the grid whatever the filter.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var img = sender as Image;
            if( img != null )
            {
                var item = img.ParentOfType<GridViewRow>().DataContext as HouseInfo;
                if (item != null)
                {
                    item.IsFav = !item.IsFav;
                    MongoHelper.Save<HouseInfo>(item);
                }
            }
        }

        /// <summary>
        /// Soft-deletes the clicked row's listing, removing it from the grid before saving.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as RadButton;
            if(btn != null)
            {
                var item = btn.ParentOfType<GridViewRow>().DataContext as HouseInfo;
                if (item != null)
                {
                    item.HasDeleted = true;
                    rgv.Items.Remove(item);
                    MongoHelper.Save<HouseInfo>(item);
                }
            }
        }
        #region 系统托盘菜单
        /// <summary>
        /// Shutting down here bypasses the Closing handler's hide-to-tray.
        /// </summary>
        private void trayExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Restores only a hidden window, and always maximised.
        /// </summary>
        private void trayShow_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                this.WindowState = WindowState.Maximized;
                this.Show();
            }
        }

        private void trayHide_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        #endregion
        #endregion
    }
}
