/*
 * Groups a list of videos under a title for display, with an ordering priority, a reason for the
 * grouping and a playlist count. Each setter raises PropertyChanged so bound views refresh. A
 * nested class maps a per-video rating action to the video_rate table.
 */
using OblaVik.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OblaVik.Models
{
    public class VideoTile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers in this class pass the property name explicitly; the CallerMemberName default
        /// only applies when a name is omitted.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IList<Video> _videos = null;
        public IList<Video> Videos
        {
            get
            {
                return _videos;
            }
            set
            {
                // Replacing the list raises a notification, but changes made inside the same list
                // do not.
                _videos = value;
                OnPropertyChanged("Videos");
            }
        }

        String _title = null;
        public String Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public enum OrderEnum { High, Normal, Low };
        /// <summary>
        /// Defaults to Normal when the constructor argument is omitted.
        /// </summary>
        private OrderEnum _order = OrderEnum.Normal;
        public OrderEnum Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
                OnPropertyChanged("Order");
            }
        }

        public enum Reasons { MostViewed, TopDownloads, Favourites, Recent, Undefined }
        /// <summary>
        /// Always set by the constructor, which defaults it to Undefined.
        /// </summary>
        private Reasons _reason;
        public Reasons Reason
        {
            get
            {
                return _reason;
            }
            set
            {
                _reason = value;
                OnPropertyChanged("Reason");
            }
        }
        
        /// <summary>
        /// Starts at zero; this class never computes it, so callers must set it.
        /// </summary>
        private int _insidePlaylists = 0;
        public int InsidePlaylists
        {
            get
            {
                return _insidePlaylists;
            }
            set
            {
                _insidePlaylists = value;
                OnPropertyChanged("InsidePlaylists");
            }
        }

        /// <summary>
        /// Assigns through the properties, so each assignment raises PropertyChanged, though
        /// nothing can be subscribed yet during construction.
        /// </summary>
        public VideoTile(IList<Video> videos, string title, OrderEnum order = OrderEnum.Normal, Reasons reason = Reasons.Undefined)
        {
            Videos = videos;
            Title = title;
            Order = order;
            Reason = reason;
        }

        /// <summary>
        /// A separate database-mapped record keyed by YoutubeID; it is not linked to the tile's
        /// Videos list.
        /// </summary>
        [Table(Name = "video_rate")]
        public class VideoRate : IsDatabaseObject
        {
            [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
            public override int ID { get; set; }
            [Column("youtube_id", DataTypes.Varchar, ColumnTypes.Normal)]
            public string YoutubeID { get; set; }
            [Column("action", DataTypes.Varchar, ColumnTypes.Normal)]
            public int Action { get; set; }
            [Column("action_value", DataTypes.Varchar, ColumnTypes.Normal)]
            public int ActionValue { get; set; }
        }
    }
}
