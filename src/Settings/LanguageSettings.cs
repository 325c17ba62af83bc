using System.Configuration;


namespace OblaVik.Settings
{
    /// <summary>
    /// The language of the texts.
    /// </summary>
    public class LanguageSettings : ApplicationSettingsBase
    {

        /// <summary>
        /// "el-GR" or "en-US". Null until chosen, so that App picks one from the culture.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue(null)]
        public string LanguageCode
        {
            get
            {
                return (string)this["LanguageCode"];
            }
            set
            {
                this["LanguageCode"] = value;
            }
        }
    }
}
