using OblaVik.Database;

namespace OblaVik.Models
{
    /// <summary>
    /// A row of the public_playlists table; a playlist may stand in it more than once, so
    /// DatabaseService keeps one row for each PlaylistID.
    /// </summary>
    [Table(Name = "public_playlists")]
    public class PublicPlaylist : IsDatabaseObject
    {
        [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
        public override int ID { get; set; }
        [Column("playlist_id", DataTypes.Integer, ColumnTypes.Normal)]
        public int PlaylistID { get; set; }
        [Column("name", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Name { get; set; }
    }
}
