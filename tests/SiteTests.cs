/*
 * Tests reading listings and merging them. SiteSoufan2 downloads a saved page, soufan2.html from
 * the test folder, served by an HttpListener on a free local port, and a second port with nothing
 * listening must make the download throw. HouseInfo.IsSame and MongoJson.Copy are checked
 * together: a downloaded listing is compared with a stored one, then copied onto it.
 * DataHelper.GetData is run over lists of sites built from a local SiteBase that always gives one
 * listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Jalvotia.House.Helper;
using Jalvotia.House.Models;
using Jalvotia.House.Models.Info;
using Jalvotia.House.Models.Site;
using Xunit;

namespace Jalvotia.Tests
{
    public class SiteTests
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; the listener is stopped at once, so the port
        /// is free when read but not held for the test.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void GetDataReadsEveryListingOfTheServedPage()
        {
            string site = "http://localhost:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            var page = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "soufan2.html"));
            // Answers a single request on a worker thread, because GetData blocks this thread
            // until the reply arrives.
            Task.Run(() =>
            {
                var c = listener.GetContext();
                c.Response.ContentType = "text/html";
                c.Response.OutputStream.Write(page, 0, page.Length);
                c.Response.Close();
            });
            // Instance is one shared object, so the Url set here stays in force for any later use
            // of it in the same run.
            SiteSoufan2.Instance.Url = site + "soufan2.html";
            var list = SiteSoufan2.Instance.GetData();
            listener.Stop();

            Assert.Equal(new[] { "浦东新区", "徐汇区", "闵行区" }, list.Select(h => h.Zone));
            var h1 = list[0];
            // Links are resolved against Url, so the expected link starts with the address of the
            // local server.
            Assert.Equal(site + "house/1001.html", h1.WI.Link);
            // Comparing as object arrays checks each value together with its boxed type, so Year
            // must come back as the int 2008 and the other values as doubles.
            Assert.Equal(new object[] { 89.5, 45000.0, 402.75, 2008, new DateTime(2026, 12, 10, 9, 30, 0) },
                new object[] { h1.Area, h1.Price, h1.PriceTotal, h1.Year, h1.UpdateTime });

            // No listener serves this new port, so the request fails, and the test expects GetData
            // to let the WebException through.
            SiteSoufan2.Instance.Url = "http://localhost:" + FreePort() + "/soufan2.html";
            Assert.Throws<WebException>(() => SiteSoufan2.Instance.GetData());
        }

        [Fact]
        public void IsSameLeavesOutTheUsersFlagsAndCopyKeepsThem()
        {
            var stored = new HouseInfo { ID = MongoDB.Bson.ObjectId.GenerateNewId(), WI = new WebInfo { Link = "a" }, Zone = "浦东", Area = 80, IsFav = true, HasDeleted = true };
            var down = new HouseInfo { WI = new WebInfo { Link = "a" }, Zone = "浦东", Area = 80 };
            // stored differs from down only in ID, IsFav and HasDeleted, which IsSame leaves out,
            // so the two match until Price and UpdateTime change.
            Assert.True(down.IsSame(stored));
            down.Price = 30000;
            down.UpdateTime = new DateTime(2026, 12, 1);
            Assert.False(down.IsSame(stored));

            var id = stored.ID;
            // After the copy, stored again matches down, but it keeps its ID and both flags set to
            // true.
            new MongoJson().Copy(stored, down);
            Assert.True(down.IsSame(stored));
            Assert.Equal(id, stored.ID);
            Assert.True(stored.IsFav && stored.HasDeleted);
        }

        /// <summary>
        /// Yields exactly one empty listing per call, so a count of listings equals the number of
        /// such sites read.
        /// </summary>
        class OneListing : SiteBase
        {
            public override List<HouseInfo> GetData() => new List<HouseInfo> { new HouseInfo() };
        }

        [Fact]
        public void GetDataOfSitesSkipsNullSitesAndGivesNullForNone()
        {
            // An empty list of sites, like a single null site, is expected to give null rather
            // than an empty list.
            Assert.Null(DataHelper.GetData(new List<SiteBase>()));
            Assert.Null(new DataHelper().GetData((SiteBase)null));
            // The null entry is skipped and each of the other two sites adds one listing, giving
            // 2.
            Assert.Equal(2, DataHelper.GetData(new List<SiteBase> { null, new OneListing(), new OneListing() }).Count);
        }
    }
}
