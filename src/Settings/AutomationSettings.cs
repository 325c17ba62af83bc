using System.Configuration;


namespace OblaVik.Settings
{
    /// <summary>
    /// What the clipboard automation does with the YouTube links copied while the program runs.
    /// </summary>
    public class AutomationSettings : ApplicationSettingsBase
    {

        /// <summary>
        /// Adds the links to the playlist; when off, they are downloaded.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool AllowAutomaticPlaylist
        {
            get
            {
                return (bool)this["AllowAutomaticPlaylist"];
            }
            set
            {
                this["AllowAutomaticPlaylist"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool AllowAutomaticDownloadVideo
        {
            get
            {
                return (bool)this["AllowAutomaticDownloadVideo"];
            }
            set
            {
                this["AllowAutomaticDownloadVideo"] = value;
            }
        }

        /// <summary>
        /// Downloads the audio instead of the video.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool AllowAutomaticDownloadAudio
        {
            get
            {
                return (bool)this["AllowAutomaticDownloadAudio"];
            }
            set
            {
                this["AllowAutomaticDownloadAudio"] = value;
            }
        }

        /// <summary>
        /// Turns the whole automation off.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool DisallowAutomaticDownloads
        {
            get
            {
                return (bool)this["DisallowAutomaticDownloads"];
            }
            set
            {
                this["DisallowAutomaticDownloads"] = value;
            }
        }
    }
}
