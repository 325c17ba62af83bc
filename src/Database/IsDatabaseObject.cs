using System;

namespace OblaVik.Database
{
    /// <summary>
    /// Base of every model that DatabaseObject and DataCollection store in a table.
    /// </summary>
    public abstract class IsDatabaseObject
    {
        /// <summary>
        /// The row identifier. Zero or less means the object has not been stored yet.
        /// </summary>
        public abstract int ID { get; set; }

        /// <summary>
        /// Stamped by DatabaseObject.Create. Stored only where a model maps it to a column.
        /// </summary>
        public virtual DateTime? Date { get; set; }
    }
}
