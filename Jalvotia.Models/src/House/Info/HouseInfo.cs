using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Jalvotia.House.Models.Info
{
    /// <summary>
    /// One listing of the site.
    /// </summary>
    public class HouseInfo : IMongoEntity
    {
        [BsonId]
        public ObjectId ID { get; set; }
        public WebInfo WI { get; set; }
        public string Zone { get; set; }
        public double Area { get; set; }
        public double Price { get; set; }
        public double PriceTotal { get; set; }
        public int Year { get; set; }
        /// <summary>
        /// The site's time of the listing, read back as local time.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime UpdateTime { get; set; }
        public bool IsFav { get; set; }
        public bool HasDeleted { get; set; }

        /// <summary>
        /// The listing data are equal; ID, IsFav and HasDeleted are left out.
        /// </summary>
        public bool IsSame(HouseInfo hi)
        {
            return hi != null && WI?.Link == hi.WI?.Link && Zone == hi.Zone && Area == hi.Area && Price == hi.Price
                && PriceTotal == hi.PriceTotal && Year == hi.Year && UpdateTime == hi.UpdateTime;
        }
    }

    public class WebInfo
    {
        /// <summary>
        /// The listing's address on the site.
        /// </summary>
        public string Link { get; set; }

        public override string ToString()
        {
            return Link;
        }
    }
}
