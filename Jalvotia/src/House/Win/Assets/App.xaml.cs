/*
 * Hooks Startup so the app builds MongoDB connection info, connects through DbHelper, and then
 * registers MongoHelper mappings for HouseInfo and HouseTag.
 */
using System.Windows;

namespace Jalvotia.House.Win.Assets
{
  public partial class App : Application
  {

    public App()
    {
      this.InitializeComponent();
      this.Startup += this.Application_Startup;
    }

    private void Application_Startup(object sender, StartupEventArgs e)
    {
      var dbInfo = new Jalvotia.DAL.DbInfo { Source = "localhost", Port = 27017, DbName = "fancan", DbType = Jalvotia.DAL.DbType.MongoDB };
      Jalvotia.DAL.DbHelper.Connect(dbInfo);
      Jalvotia.House.Helper.MongoHelper.Mapping<Jalvotia.House.Models.Info.HouseInfo>();
      Jalvotia.House.Helper.MongoHelper.Mapping<Jalvotia.House.Models.HouseTag>();
    }
  }
}
