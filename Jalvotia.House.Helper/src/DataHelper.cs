/*
 * Collects house listings from one or more sites by calling each site's own GetData, and reads
 * stored HouseInfo documents back through MongoHelper. Find turns a HouseTag into a single query
 * from inclusive ranges, an optional favourite flag and an optional case-insensitive zone match,
 * with the newest UpdateTime first. FindOne looks up a stored listing by its WI.Link value.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Jalvotia.House.Models;
using Jalvotia.House.Models.Info;
using Jalvotia.House.Models.Site;
using MongoDB.Driver.Linq;
using MongoDB.Bson;

namespace Jalvotia.House.Helper
{
    public class DataHelper
    {
        #region 获取数据

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public List<HouseInfo> GetData(SiteBase site)
        {
            // A null site gives null rather than an empty list; otherwise the site is wrapped in a
            // list so the batch overload does the work.
            if (site == null) return null;
            List<SiteBase> listS = new List<SiteBase>();
            listS.Add(site);
            return GetData(listS);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public static List<HouseInfo> GetData(List<SiteBase> listS)
        {
            // A null or empty list gives null, but a list whose sites are all null or return
            // nothing gives an empty list.
            if (listS == null || listS.Count == 0) return null;
            List<HouseInfo> list = new List<HouseInfo>();
            foreach (SiteBase sb in listS)
            {
                if (sb == null) continue;
                List<HouseInfo> his = sb.GetData();
                // Sites that return null or no listings add nothing.
                if (his != null && his.Count > 0) list.AddRange(his);
            }
            return list;
        }

        #endregion //获取数据

        #region CURD

        #region R

        /// <summary>
        /// 查找
        /// </summary>
        /// <returns></returns>
        public static List<HouseInfo> Find(HouseTag ht)
        {
            IMongoQuery q = null;
            // Every bound is inclusive and all eight are always applied, so a HouseTag must carry
            // usable minimums and maximums for area, price, total price and year. A null HouseTag
            // returns null without querying.
            if (ht != null) q = Query.And(
                Query.GTE("Area", ht.AreaMin), Query.LTE("Area", ht.AreaMax),
                Query.GTE("Price", ht.PriceMin), Query.LTE("Price", ht.PriceMax),
                Query.GTE("PriceTotal", ht.PriceTotalMin), Query.LTE("PriceTotal", ht.PriceTotalMax),
                Query.GTE("Year", ht.YearMin), Query.LTE("Year", ht.YearMax));
            else return null;

            // FavTag.All means no filter on the favourite flag; FavTag.Fav keeps favourites and any
            // other value keeps non-favourites.
            if (ht.FavTag != FavTag.All) q = Query.And(q, Query.EQ("IsFav", ht.FavTag == FavTag.Fav));
            if (!string.IsNullOrEmpty(ht.Zone))
            {
                // Neither pattern is anchored, so each one matches a Zone containing ht.Zone
                // anywhere, ignoring case. For example, "east" matches "North East Park".
                MongoDB.Bson.BsonRegularExpression matchHead = new MongoDB.Bson.BsonRegularExpression(string.Format("{0}.*", ht.Zone), "i");
                MongoDB.Bson.BsonRegularExpression matchTail = new MongoDB.Bson.BsonRegularExpression(string.Format(".*{0}", ht.Zone), "i");

                IMongoQuery qMatchHead = Query.Matches("Zone", matchHead);
                IMongoQuery qMatchTail = Query.Matches("Zone", matchTail);

                //AND: (A OR B)
                IMongoQuery q1 = Query.Or(qMatchHead, qMatchTail);
                q = Query.And(q, q1);
            }
            // The call returns a lazy cursor, and ToList runs the query and loads every match.
            return MongoHelper.FindAll<HouseInfo>(q, SortBy.Descending("UpdateTime")).ToList();
        }

        #endregion R

        #region R

        /// <summary>
        /// 查找
        /// </summary>
        /// <returns></returns>
        public static HouseInfo FindOne(HouseInfo hi)
        {
            MongoCollection<HouseInfo> mc = MongoHelper.GetCollection<HouseInfo>();
            // Both hi and hi.WI must be non-null. The link must match exactly, and the first match
            // is returned, or null when there is none.
            return mc.FindOne(Query.EQ("WI.Link", hi.WI.Link));
        }

        #endregion R

        #endregion //CURD
    }
}
