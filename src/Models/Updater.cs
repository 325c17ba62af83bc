using OblaVik.Database;
using System;

namespace OblaVik.Models
{
    /// <summary>
    /// Represents the updater
    /// </summary>
    [Table("updater")]
    public class Updater : IsDatabaseObject
    {
        /// <summary>
        /// The Database identifier
        /// </summary>
        [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
        public override int ID { get; set; }

        /// <summary>
        /// The date when it has been released [Date]
        /// </summary>
        [Column("date", DataTypes.Date, ColumnTypes.Normal)]
        public override DateTime? Date { get; set; }

        /// <summary>
        /// The download link for the current newest version
        /// </summary>
        [Column("link", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Link { get; set; }

        /// <summary>
        /// The version string
        /// </summary>
        [Column("version", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Version { get; set; }
    }
}
