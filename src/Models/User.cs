/*
 * Represents a stored user, with properties tagged by column name, data type and key kind for the
 * users table, plus values that exist only at run time: a display name, the current video and the
 * playlists. Only SexTypo, CurrentVideo and Playlists raise change notifications; the other
 * properties are plain.
 */
using OblaVik.Database;
using OblaVik.Services;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace OblaVik.Models
{
    [Table(Name = "users")]
    public class User : IsDatabaseObject, System.ComponentModel.INotifyPropertyChanged
    {
        [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
        public override int ID { get; set; }
        [Column("mail", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Mail { get; set; }
        [Column("password", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Password { get; set; }
        [Column("last_action_date", DataTypes.Date, ColumnTypes.Normal)]
        public DateTime? LastActionDate { get; set; }

        private string name;
        /// <summary>
        /// Falls back to the part of Mail before the first '@' and caches it, so "abc@def" gives
        /// "abc"; Mail must be set whenever no name has been assigned. An empty assigned name is
        /// replaced the same way on the next read.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    name = Mail.Split('@')[0];
                }
                return name;
            }
            set
            {
                name = value;
            }
        }
        public enum SexType
        {
            Man, Woman
        }
        [Column("sex", DataTypes.Varchar, ColumnTypes.Normal)]
        public int sex_int { get; set; }

        /// <summary>
        /// Maps the stored integer: 0 is Man and any other value is Woman. The setter writes back
        /// only 0 or 1, so a stored 5 reads as Woman and becomes 1 once reassigned.
        /// </summary>
        public SexType SexTypo {
            get
            {
                return (SexType)(sex_int == 0 ? 0 : 1);
            }
            set
            {
                if (value == SexType.Man)
                {
                    sex_int = 0;
                }
                else
                {
                    sex_int = 1;
                }
                OnPropertyChanged("sex_int");
                OnPropertyChanged("SexTypo");
            }
        }
        [Column("theme_name", DataTypes.Varchar, ColumnTypes.Normal)]
        public string ThemeName { get; set; }

        private Video currentVideo;

        public Video CurrentVideo
        {
            get { return currentVideo; }
            set {
                currentVideo = value;
                OnPropertyChanged("CurrentVideo");
            }
        }

        /// <summary>
        /// Starts as an empty collection so Playlists is not null before a list is assigned.
        /// </summary>
        IEnumerable<UserPlaylist> playlists = new ObservableCollection<UserPlaylist>();

        public IEnumerable<UserPlaylist> Playlists
        {
            get { return playlists; }
            set { playlists = value; OnPropertyChanged("Playlists"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propName)
        {
            // Vérifie si l'événement possède au moins un destinataire avant de le
            // lever.
            if (PropertyChanged != null)
            {
                // Associe les informations de l'événement à l'objet d'événement.
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }
        public User() { }
    }

}
