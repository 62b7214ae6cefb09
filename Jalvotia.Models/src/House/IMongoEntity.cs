using MongoDB.Bson;

namespace Jalvotia.House.Models
{
    /// <summary>
    /// A document kept in MongoDB; ID is its _id.
    /// </summary>
    public interface IMongoEntity
    {
        ObjectId ID { get; set; }
    }
}
