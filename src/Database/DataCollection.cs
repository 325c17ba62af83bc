using OblaVik;
using System.Collections.Generic;
using System.Linq;

namespace OblaVik.Database
{
    public class DataCollection<T> where T:IsDatabaseObject, new()
    {
        public static List<T> ObjectsToSave = new List<T>();
        public static List<T> ObjectsToRemove = new List<T>();

        /// <summary>
        /// Saves run before removals. Neither list is cleared, so each call writes every listed
        /// record again. A record listed twice is written once, and one also listed for removal
        /// is not written.
        /// </summary>
        public static void Save()
        {
            var db = new DatabaseObject<T>();

            foreach (var dbo in ObjectsToSave.Except(ObjectsToRemove))
            {
                // A positive ID counts as already stored, and zero or less is created.
                if (dbo.ID > 0)
                {
                    db.Update(dbo);
                }
                else
                {
                    db.Create(dbo, false).Wait();
                }
            }

            foreach (var dbo in ObjectsToRemove)
            {
                db.Delete(dbo);
            }
        }
    }
}
