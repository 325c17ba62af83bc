using System.Collections.Generic;
using System.Configuration;


namespace OblaVik.Settings
{
    /// <summary>
    /// The account remembered on this machine.
    /// </summary>
    public class UserSettings : ApplicationSettingsBase
    {

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string Mail
        {
            get
            {
                return (string)this["Mail"];
            }
            set
            {
                this["Mail"] = value;
            }
        }

        /// <summary>
        /// Kept as the account stores it (base 64).
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string Password
        {
            get
            {
                return (string)this["Password"];
            }
            set
            {
                this["Password"] = value;
            }
        }

        /// <summary>
        /// Null when not signed in to Facebook.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue(null)]
        public string FacebookAccessToken
        {
            get
            {
                return (string)this["FacebookAccessToken"];
            }
            set
            {
                this["FacebookAccessToken"] = value;
            }
        }

        /// <summary>
        /// The mails signed in with "remember me", oldest first.
        /// </summary>
        [UserScopedSetting()]
        public List<string> SavedMails
        {
            get
            {
                if (this["SavedMails"] == null)
                {
                    this["SavedMails"] = new List<string>();
                }
                return (List<string>)this["SavedMails"];
            }
        }

        /// <summary>
        /// Adds the mail to SavedMails once and saves the settings.
        /// </summary>
        public void SaveMail(string mail)
        {
            var mails = SavedMails;
            if (!mails.Contains(mail))
            {
                mails.Add(mail);
            }
            // Assigned again so that the changed list counts as modified and is written.
            this["SavedMails"] = mails;
            Save();
        }
    }
}
