using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Jalvotia.House.Models
{
    /// <summary>
    /// A saved filter, shown as a node of the tag tree. A new tag spans every value, so it keeps
    /// every listing until its bounds are narrowed.
    /// </summary>
    public class HouseTag : IMongoEntity
    {
        /// <summary>
        /// The tag of 全部.
        /// </summary>
        public static readonly HouseTag Empty = new HouseTag();

        public HouseTag()
        {
            AreaMax = PriceMax = PriceTotalMax = YearMax = int.MaxValue;
        }

        [BsonId]
        public ObjectId ID { get; set; }
        public string Name { get; set; }
        public string Zone { get; set; }
        public double AreaMin { get; set; }
        public double AreaMax { get; set; }
        public double PriceMin { get; set; }
        public double PriceMax { get; set; }
        public double PriceTotalMin { get; set; }
        public double PriceTotalMax { get; set; }
        public int YearMin { get; set; }
        public int YearMax { get; set; }
        /// <summary>
        /// One of the values of the class FavTag.
        /// </summary>
        public int FavTag { get; set; }
        public bool HasDeleted { get; set; }
    }

    /// <summary>
    /// Values of HouseTag.FavTag.
    /// </summary>
    public static class FavTag
    {
        public const int All = 0;
        public const int Fav = 1;
        public const int NotFav = 2;
    }
}
