using System.Linq;

namespace Jalvotia.House.Models
{
    public class MongoJson
    {
        private static readonly string[] kept = { "ID", "IsFav", "HasDeleted" };

        /// <summary>
        /// Copies the data of source onto target; target keeps its ID, IsFav and HasDeleted.
        /// </summary>
        public void Copy<T>(T target, T source)
        {
            foreach (var p in typeof(T).GetProperties().Where(x => x.CanWrite && !kept.Contains(x.Name)))
                p.SetValue(target, p.GetValue(source));
        }
    }
}
