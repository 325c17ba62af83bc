/*
 * Stores per-user download preferences through ApplicationSettingsBase, each property reading and
 * writing the indexer under its own name and falling back to its declared default until a value is
 * set. Audio and video formats default to aac and mp4, notifications to on, and auto-removal of
 * finished items to off.
 */
using System.Configuration;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace OblaVik.Settings
{
    public class DownloadSettings : ApplicationSettingsBase
    {

        [UserScopedSetting()]
        [DefaultSettingValue("aac")]
        public string DefaultAudioType
        {
            get
            {
                return (string)this["DefaultAudioType"];
            }
            set
            {
                this["DefaultAudioType"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("mp4")]
        public string DefaultVideoType
        {
            get
            {
                return (string)this["DefaultVideoType"];
            }
            set
            {
                this["DefaultVideoType"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue(null)]
        public string DownloadsPath
        {
            get
            {
                return (string)this["DownloadsPath"];
            }
            set
            {
                // Assigning null throws, because ToString is called on the value; the default is
                // null, so the getter returns null until a path is set.
                this["DownloadsPath"] = value.ToString();
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ShowDownloadNotifications
        {
            get
            {
                return (bool)this["ShowDownloadNotifications"];
            }
            set
            {
                this["ShowDownloadNotifications"] = value;
                // Both bool settings notify listeners by property name here, after the new value
                // is stored.
                this.OnPropertyChanged(this, new PropertyChangedEventArgs("ShowDownloadNotifications"));
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool AutoRemoveFinished
        {
            get
            {
                return (bool)this["AutoRemoveFinished"];
            }
            set
            {
                this["AutoRemoveFinished"] = value;
                this.OnPropertyChanged(this, new PropertyChangedEventArgs("AutoRemoveFinished"));
            }
        }
    }
}
