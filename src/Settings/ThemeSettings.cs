using System.Configuration;


namespace OblaVik.Settings
{
    /// <summary>
    /// The theme chosen on this machine.
    /// </summary>
    public class ThemeSettings : ApplicationSettingsBase
    {

        /// <summary>
        /// The Name of the chosen Theme.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("default")]
        public string ThemeName
        {
            get
            {
                return (string)this["ThemeName"];
            }
            set
            {
                this["ThemeName"] = value;
            }
        }
    }
}
