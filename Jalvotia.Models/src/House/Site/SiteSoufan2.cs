using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using Jalvotia.Helper;
using Jalvotia.House.Models.Info;

namespace Jalvotia.House.Models.Site
{
    /// <summary>
    /// The listing page holds one table row a listing: link and zone, area, price, total price,
    /// year and the time of the listing, each in a cell.
    /// </summary>
    public class SiteSoufan2 : SiteBase
    {
        private static readonly Regex row = new Regex(@"<tr class=""house""><td><a href=""(?<link>[^""]*)"">(?<zone>[^<]*)</a></td>"
            + @"<td>(?<area>[^<]*)</td><td>(?<price>[^<]*)</td><td>(?<total>[^<]*)</td><td>(?<year>[^<]*)</td><td>(?<time>[^<]*)</td></tr>");

        public static SiteSoufan2 Instance { get; } = new SiteSoufan2();

        /// <summary>
        /// The listing page's address, the setting SiteSoufan2 of the program's config.
        /// </summary>
        public string Url { get; set; } = ConfigurationManager.AppSettings["SiteSoufan2"];

        public override List<HouseInfo> GetData()
        {
            var list = new List<HouseInfo>();
            foreach (Match m in row.Matches(HttpHelper.GetHtml(Url)))
            {
                list.Add(new HouseInfo
                {
                    WI = new WebInfo { Link = new Uri(new Uri(Url), m.Groups["link"].Value).ToString() },
                    Zone = m.Groups["zone"].Value,
                    Area = NumHelper.GetDouble(m.Groups["area"].Value),
                    Price = NumHelper.GetDouble(m.Groups["price"].Value),
                    PriceTotal = NumHelper.GetDouble(m.Groups["total"].Value),
                    Year = (int)NumHelper.GetDouble(m.Groups["year"].Value),
                    UpdateTime = DateTime.Parse(m.Groups["time"].Value)
                });
            }
            return list;
        }
    }
}
