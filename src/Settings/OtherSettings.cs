using System.Configuration;


namespace OblaVik.Settings
{
    /// <summary>
    /// Per-user preferences of the settings window.
    /// </summary>
    public class OtherSettings : ApplicationSettingsBase
    {

        /// <summary>
        /// Starts the voice commands with the program.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool EnableSpeechRecognition
        {
            get
            {
                return (bool)this["EnableSpeechRecognition"];
            }
            set
            {
                this["EnableSpeechRecognition"] = value;
            }
        }

        /// <summary>
        /// Shows download errors in a message box.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool ShowErrors
        {
            get
            {
                return (bool)this["ShowErrors"];
            }
            set
            {
                this["ShowErrors"] = value;
            }
        }

        /// <summary>
        /// Opens the last watched video at start-up.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("false")]
        public bool AllowPlayLastVideo
        {
            get
            {
                return (bool)this["AllowPlayLastVideo"];
            }
            set
            {
                this["AllowPlayLastVideo"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool CanPublishSearchTerms
        {
            get
            {
                return (bool)this["CanPublishSearchTerms"];
            }
            set
            {
                this["CanPublishSearchTerms"] = value;
            }
        }

        /// <summary>
        /// The YouTube id of the last watched video, null before the first one.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue(null)]
        public string LastVideoYoutubeID
        {
            get
            {
                return (string)this["LastVideoYoutubeID"];
            }
            set
            {
                this["LastVideoYoutubeID"] = value;
            }
        }
    }
}
