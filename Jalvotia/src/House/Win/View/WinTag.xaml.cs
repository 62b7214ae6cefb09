using Jalvotia.House.Models;
using System.Windows;

namespace Jalvotia.House.Win.View
{
  public partial class WinTag : Window
  {
    public HouseTag HT { get; set; }

    /// <summary>
    /// A null tag opens the dialog in create mode with a new HouseTag; otherwise the given instance
    /// is edited through a bound copy, which only OK copies back.
    /// </summary>
    public WinTag(HouseTag ht = null)
    {
      InitializeComponent();
      if (ht == null)
      {
        ht = new HouseTag();
        this.Title = "增加标签";
      }
      else
      {
        this.Title = "修改标签";
      }
      HT = ht;
      DataContext = new HouseTag();
      new MongoJson().Copy((HouseTag)DataContext, HT);
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      new MongoJson().Copy(HT, (HouseTag)DataContext);
      DialogResult = true;
      Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      // Close without setting DialogResult, so ShowDialog returns false and callers skip saving.
      Close();
    }
  }
}
