/*
 * Represents a stored playlist and its videos, with properties tagged for the playlists table and
 * operators that add or remove videos or playlists in place. Count and Duration are worked out
 * from Videos on each read. Videos are loaded only by GetVideos, which reads the stored video rows
 * for this ID and rebuilds each one through YoutubeService.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OblaVik.Database;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OblaVik.Services;
using System.Collections.ObjectModel;

namespace OblaVik.Models
{
    [Table(Name = "playlists")]
    public class UserPlaylist : IsDatabaseObject, INotifyPropertyChanged
    {
        [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
        public override int ID { get; set; }
        [Column("name", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Name { get; set; }
        [Column("user_id", DataTypes.Varchar, ColumnTypes.Normal)]
        public int UserID { get; set; }
        [Column("created_date", DataTypes.Date, ColumnTypes.Normal)]
        public DateTime? CreatedDate { get; set; }


        /// Events 

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs, returning whether it
        /// changed.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = "")
        {
            if (Object.Equals(storage, value)) return false;

            storage = value;
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            return true;
        }
        /// <summary>
        /// A zero or negative ID counts as not yet saved.
        /// </summary>
        public bool IsSaved
        {
            get { return ID > 0; }
        }
        public int Count
        {
            get { return Videos != null ? Videos.Count() : 0; }
        }
        public string Duration
        {
            // Sums the Duration of every video and divides the total by 60 before adding the
            // suffix.
            get { return Videos != null ? (Videos.Sum(ob => ob.Duration) / 60) + " ''" : "0 ''"; }
        }

        ObservableCollection<Video> videos = new ObservableCollection<Video>();
        /// <summary>
        /// The constructor runs before any object initializer sets ID, so here ID is still 0 and no
        /// videos load; GetVideos must be called again once ID is known.
        /// </summary>
        public UserPlaylist()
        {
            GetVideos();
        }

        /// <summary>
        /// Replaces Videos with a fresh collection, raising its change event, then converts each
        /// stored row by its YoutubeID and ID. A row whose conversion throws is skipped, so the
        /// list may hold fewer videos than stored rows.
        /// </summary>
        public void GetVideos()
        {
            if (this.ID > 0)
            {
                this.Videos = new ObservableCollection<Video>();
                var DbObject = new DatabaseObject<Video>();
                var storedVideos = DbObject.Where(ob => ob.PlaylistID.Equals(this.ID)).Result.ToList();
                for (var i = 0; i < storedVideos.Count(); i++)
                {
                    try
                    {
                        Video video = YoutubeService.ConvertFromYID(storedVideos[i].YoutubeID, storedVideos[i].ID).Result;
                        // Kept, so that saving the playlist again does not move its stored videos.
                        video.PlaylistID = this.ID;
                        Videos.Add(video);
                    }
                    catch (Exception) { }
                }
            }
        }

        public ObservableCollection<Video> Videos
        {
            get
            {
                return videos;
            }
            set
            {
                videos = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Videos"));
            }
        }


        public static UserPlaylist operator +(UserPlaylist pl1, UserPlaylist pl2)
        {
            return new UserPlaylist();
        }


        /// <summary>
        /// Writes to the backing field, which is the same collection Videos returns; like the other
        /// operators it changes and returns the left operand, so p += list updates p itself.
        /// </summary>
        public static UserPlaylist operator +(UserPlaylist playlist, IEnumerable<Video> _videos)
        {
            foreach (Video video in _videos)
                playlist.videos.Add(video);
            return playlist;
        }

        public static UserPlaylist operator -(UserPlaylist playlist, IEnumerable<Video> _videosToRemove)
        {
            foreach (Video video in _videosToRemove)
                playlist.Videos.Remove(video);
            return playlist;
        }

        public static UserPlaylist operator -(UserPlaylist pl, Video _video)
        {
            pl.Videos.Remove(_video);
            return pl;
        }
        public static UserPlaylist operator +(UserPlaylist playlist, Video _video)
        {
            playlist.Videos.Add(_video);
            return playlist;
        }

        public static ObservableCollection<UserPlaylist> operator +(ObservableCollection<UserPlaylist> playlists, UserPlaylist pl)
        {
            playlists.Add(pl);
            return playlists;
        }

        /// <summary>
        /// Removing a playlist that is not in the collection leaves it unchanged.
        /// </summary>
        public static ObservableCollection<UserPlaylist> operator -(ObservableCollection<UserPlaylist> playlists, UserPlaylist pl)
        {
            playlists.Remove(pl);
            return playlists;
        }

    }

}
