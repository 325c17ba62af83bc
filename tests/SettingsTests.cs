/*
 * Checks that each settings class keeps saved values across instances, that Reset brings back the
 * defaults both in memory and in storage, and that saving the same mail twice keeps it only once.
 */
using System;
using OblaVik.Settings;
using Xunit;

namespace OblaVik.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Settings_KeepSaveAndReset()
        {
            // A random value keeps the checks from passing on something left by an earlier run.
            var id = Guid.NewGuid().ToString("N");

            var other = new OtherSettings();
            other.ShowErrors = false;
            other.LastVideoYoutubeID = id;
            other.Save();
            // A new instance reads from storage, so this proves that Save wrote the value.
            Assert.Equal(id, new OtherSettings().LastVideoYoutubeID);
            Assert.False(new OtherSettings().ShowErrors);
            other.Reset();
            Assert.True(other.ShowErrors);
            // A null default comes back empty under Mono once Reset has written it to the file.
            Assert.True(string.IsNullOrEmpty(new OtherSettings().LastVideoYoutubeID));

            var language = new LanguageSettings();
            language.LanguageCode = "en-US";
            language.Save();
            Assert.Equal("en-US", new LanguageSettings().LanguageCode);
            language.Reset();
            Assert.True(string.IsNullOrEmpty(new LanguageSettings().LanguageCode));

            var user = new UserSettings();
            user.SaveMail(id + "@test.gr");
            user.SaveMail(id + "@test.gr");
            // The mail was saved twice but must appear once.
            Assert.Single(new UserSettings().SavedMails, m => m == id + "@test.gr");
            user.Reset();
            Assert.Empty(new UserSettings().SavedMails);

            var automation = new AutomationSettings();
            automation.AllowAutomaticPlaylist = false;
            // Reset restores the default on this instance even though nothing was saved first.
            automation.Reset();
            Assert.True(automation.AllowAutomaticPlaylist);
        }
    }
}
