using System.Collections.Generic;
using Jalvotia.House.Models.Info;

namespace Jalvotia.House.Models.Site
{
    public abstract class SiteBase
    {
        /// <summary>
        /// Downloads the listings of the site.
        /// </summary>
        public abstract List<HouseInfo> GetData();
    }
}
