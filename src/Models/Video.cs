/*
 * Describes one video. Some of its properties are mapped to columns of the videos table, and the
 * rest are metadata and view state bound by the UI. Only PlayType, IsPlaying and Link raise
 * PropertyChanged, so changes to the other properties do not refresh bindings. SmallDescription,
 * Image and Link are computed on first read from Description, Images and YoutubeID and then cached
 * in backing fields.
 */
using OblaVik.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OblaVik.Models
{
    [Table(Name = "videos")]
    public class Video : IsDatabaseObject, INotifyPropertyChanged
    {
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; nothing happens when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        /// <summary>
        /// Only properties carrying Column attributes are mapped; the metadata properties further
        /// down have none.
        /// </summary>
        [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
        public override int ID { get; set; }
        [Column("youtube_id", DataTypes.Varchar, ColumnTypes.Normal)]
        public string YoutubeID { get; set; }
        [Column("playlist_id", DataTypes.Varchar, ColumnTypes.Normal)]
        public int PlaylistID { get; set; }
        [Column("added_date", DataTypes.Date, ColumnTypes.Normal)]
        public DateTime? AddedDate { get; set; }

        private PlayType playType = PlayType.Video;
        public PlayType PlayType
        {
            get
            {
                return playType;
            }
            set
            {
                playType = value;
                OnPropertyChanged("PlayType");
            }
        }

        private bool isPlaying = false;
        
        public bool IsPlaying
        {
            get
            {
                return isPlaying;
            }
            set
            {
                isPlaying = value;
                OnPropertyChanged("IsPlaying");
            }
        }
        public Uri WatchLink
        {
            get
            {
                // Rebuilt on every read, so it always reflects the current YoutubeID.
                return new Uri(
                    "http://www.youtube.com/watch?v=" + YoutubeID + "&NR1=&autoplay=1&hl=en&feature=player_embedded");
            }
        }

        public string PubDate { get; set; }
        public string Category { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }
        public int ViewCount { get; set; }
        public string Rates { get; set; }
        public string ImageUri { get; set; }
        public List<Video> Releated { get; set; }
        public List<string> Images { get; set; }

       
        private string smallDescription = "";
        public string SmallDescription
        {
            get
            {
                // Computed once and then cached. A later change to Description is not reflected
                // unless the cache is still empty. Example: a 300-character trimmed description
                // becomes its first 255 characters plus "...", which is 258 characters.
                if (smallDescription == "" && !String.IsNullOrWhiteSpace(Description))
                {
                    if (Description.Trim().Length > 255)
                    {
                        smallDescription = Description.Trim().Substring(0, 255) + "...";
                    }
                    else
                    {
                        smallDescription = Description.Trim();
                    }
                }
                return smallDescription;
            }
        }

        private Uri _image = null;
        public Uri Image
        {
            get
            {
                // Caches the first entry of Images. After that, changes to Images are ignored
                // until the setter clears the cache.
                if (_image == null && Images != null)
                {
                    _image = new Uri(Images.FirstOrDefault());
                }
                return _image;
            }
            set
            {
                // The assigned value is discarded; setting the property only resets the cache so
                // the next read rebuilds it from Images.
                _image = null;
            }
        }

        private Uri link = null;
        public Uri Link
        {
            get
            {
                // Replaced with the embed-style address when unset, empty, or holding a "watch"
                // page URL. A watch link that is assigned is therefore turned into the embed form
                // on the next read.
                if (link == null
                    || String.IsNullOrEmpty(link.ToString())
                    || link.ToString().Contains("watch"))
                {
                    link = new Uri("http://www.youtube.com/v/" + YoutubeID + "?fs=1&hl=el_GR&autoplay=1");
                }
                return link;
            }
            set
            {
                // Null assignments are ignored and raise no notification, which keeps the current
                // link.
                if (value == null)
                {
                    return;
                }
                link = value;
                OnPropertyChanged("Link");
            }
        }

        public Download DownloadStatus { get; set; }

        public Video()
        {
            // Ensures DownloadStatus is never null after construction; the download list reads its
            // Finished and Progress without checking.
            DownloadStatus = new Download();
        }
    }
}
