/*
 * Tests the store through MongoHelper and DataHelper: saving and reading back tags and listings,
 * removing by ID, paging under a sort, and the filters of DataHelper.Find. The static constructor
 * registers the class maps once, before the first instance connects. Each test gets a new
 * instance, which xUnit makes per test, and connects with a database name holding a new Guid, so
 * the data of one test never reach another.
 */
using System;
using System.Linq;
using Jalvotia.DAL;
using Jalvotia.House.Helper;
using Jalvotia.House.Models;
using Jalvotia.House.Models.Info;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Xunit;

namespace Jalvotia.Tests
{
    /// <summary>
    /// Joined as App joins the store, each test with a database of its own.
    /// </summary>
    public class StoreTests
    {
        static StoreTests()
        {
            MongoHelper.Mapping<HouseInfo>();
            MongoHelper.Mapping<HouseTag>();
        }

        /// <summary>
        /// Guid format "N" gives 32 hex digits without dashes, so the name is a plain word such as
        /// "test" followed by those digits.
        /// </summary>
        readonly DbInfo info = new DbInfo { Source = "localhost", Port = 27017, DbName = "test" + Guid.NewGuid().ToString("N"), DbType = DbType.MongoDB };

        public StoreTests()
        {
            DbHelper.Connect(info);
        }

        /// <summary>
        /// Compares the text of each property, so WebInfo is compared by its Link, and a DateTime
        /// passes with equal text whatever its Kind.
        /// </summary>
        static void AssertSameFields<T>(T expected, T actual)
        {
            foreach (var p in typeof(T).GetProperties())
                Assert.Equal(Convert.ToString(p.GetValue(expected)), Convert.ToString(p.GetValue(actual)));
        }

        /// <summary>
        /// Listing n has Area 50n, Price 10000n, PriceTotal 100n, Year 2000 + n and day n.
        /// </summary>
        static HouseInfo Listing(int n, string zone, bool fav = false)
        {
            // For example, Listing(3, z) has Area 150, Price 30000, PriceTotal 300, Year 2003 and
            // 3 December at 8:30; n is used only from 1 to 5 here, which keeps the day valid.
            return new HouseInfo { WI = new WebInfo { Link = n.ToString() }, Zone = zone, Area = 50 * n, Price = 10000 * n,
                PriceTotal = 100 * n, Year = 2000 + n, UpdateTime = new DateTime(2026, 12, n, 8, 30, 0), IsFav = fav };
        }

        [Fact]
        public void SavedTagAndListingComeBackWholeAndSavingAgainUpdates()
        {
            var tag = new HouseTag { Name = "近地铁", Zone = "浦东", AreaMin = 50, AreaMax = 90, PriceMin = 1, PriceMax = 2,
                PriceTotalMin = 3, PriceTotalMax = 4, YearMin = 2000, YearMax = 2010, FavTag = FavTag.Fav, HasDeleted = true };
            MongoHelper.Save<HouseTag>(tag);
            tag.Name = "近地铁二";
            // For Single to pass, this second save must replace the first document instead of
            // adding one; tag keeps the ID it got from the first save.
            MongoHelper.Save<HouseTag>(tag);
            AssertSameFields(tag, MongoHelper.FindAll<HouseTag>().Single());

            var house = Listing(1, "徐汇区", true);
            house.HasDeleted = true;
            MongoHelper.Save<HouseInfo>(house);
            // The probe sets only WI.Link, yet it finds the saved listing with Link "1", and Link
            // "2" finds nothing.
            AssertSameFields(house, DataHelper.FindOne(new HouseInfo { WI = new WebInfo { Link = "1" } }));
            Assert.Null(DataHelper.FindOne(new HouseInfo { WI = new WebInfo { Link = "2" } }));

            // Opening the collection named HouseTag directly from the same connection string and
            // database name shows that the helpers stored the tag there.
            var server = MongoServer.Create(info.ConnectionString);
            server.Connect();
            var tags = new MongoDatabase(server, new MongoDatabaseSettings(server, info.DbName)).GetCollection<HouseTag>("HouseTag");
            Assert.Equal("近地铁二", tags.FindAll().Single().Name);
        }

        [Fact]
        public void RemoveDeletesByID()
        {
            var a = new HouseTag { Name = "a" };
            // Save also takes a sequence, and both new tags get their own ID, so removing a
            // deletes only that document.
            MongoHelper.Save<HouseTag>(new[] { a, new HouseTag { Name = "b" } });
            MongoHelper.Remove<HouseTag>(a);
            Assert.Equal("b", MongoHelper.FindAll<HouseTag>().Single().Name);
        }

        [Fact]
        public void FindAllPagesFollowTheSort()
        {
            // Saved out of order; sorted by UpdateTime descending the links run 5,4,3,2,1, so the
            // arguments (1, 2) act as skip 1 and limit 2, giving 4,3, and (3, 0) skip three with
            // no limit, giving 2,1.
            MongoHelper.Save<HouseInfo>(new[] { 3, 1, 5, 2, 4 }.Select(n => Listing(n, "")));
            var sort = SortBy.Descending("UpdateTime");
            Assert.Equal("4,3", string.Join(",", MongoHelper.FindAll<HouseInfo>(null, sort, 1, 2).Select(h => h.WI.Link)));
            Assert.Equal("2,1", string.Join(",", MongoHelper.FindAll<HouseInfo>(null, sort, 3, 0).Select(h => h.WI.Link)));
        }

        static string Find(Action<HouseTag> set)
        {
            // A new tag spans every value, so each call below narrows just the one bound or filter
            // that set changes.
            var tag = new HouseTag();
            set(tag);
            return string.Join(",", DataHelper.Find(tag).Select(h => h.WI.Link));
        }

        [Fact]
        public void FindAppliesEveryBoundFavTagAndZoneNewestFirst()
        {
            // Listing 2 is the only favourite; listings 1 and 3 carry "Pudong" and "PUDONG" at the
            // start and at the end of their zones.
            MongoHelper.Save<HouseInfo>(new[] { Listing(1, "Pudong新区"), Listing(2, "徐汇区", true), Listing(3, "新区PUDONG") });
            // A null tag gives null, and a default tag keeps all three listings, newest day first.
            Assert.Null(DataHelper.Find(null));
            Assert.Equal("3,2,1", Find(t => { }));
            // Each lower bound equals listing 2's value (Area 100, Price 20000, PriceTotal 200,
            // Year 2002) and each upper bound below does too, and listing 2 passes both ways, so
            // the bounds are inclusive.
            foreach (var set in new Action<HouseTag>[] { t => t.AreaMin = 100, t => t.PriceMin = 20000, t => t.PriceTotalMin = 200, t => t.YearMin = 2002 })
                Assert.Equal("3,2", Find(set));
            foreach (var set in new Action<HouseTag>[] { t => t.AreaMax = 100, t => t.PriceMax = 20000, t => t.PriceTotalMax = 200, t => t.YearMax = 2002 })
                Assert.Equal("2,1", Find(set));
            Assert.Equal("2", Find(t => t.FavTag = FavTag.Fav));
            Assert.Equal("3,1", Find(t => t.FavTag = FavTag.NotFav));
            // "pudong" matches both mixed-case zones, though the word sits at the start of one and
            // the end of the other, so the zone test ignores case and matches anywhere in the
            // zone.
            Assert.Equal("3,1", Find(t => t.Zone = "pudong"));
        }
    }
}
