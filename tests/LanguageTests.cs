using System;
using System.IO;
using System.Text;
using OblaVik.Languages;
using Xunit;

namespace OblaVik.Tests
{
    /// <summary>
    /// Tests that change LanguageBase.LanguageCode or the working directory run alone.
    /// </summary>
    [CollectionDefinition("LanguageCode", DisableParallelization = true)]
    public class LanguageCodeCollection { }

    [Collection("LanguageCode")]
    public class LanguageTests
    {
        [LanguageSettings("TrayBar")]
        private class TrayBarTexts : LanguageBase { }

        [LanguageSettings("Rules")]
        private class RulesTexts : LanguageBase { }

        [Theory]
        [InlineData("el-GR", "Το OblaVik συνεχίζει να λειτουργεί εδώ. Χρησιμοποιήστε αυτό το εικονίδιο για να το επαναφέρετε.")]
        [InlineData("en-US", "OblaVik keeps running here. Use this icon to bring it back.")]
        public void LanguageBase_LoadsShippedFile(string code, string balloonText)
        {
            string before = LanguageBase.LanguageCode;
            string cwd = Directory.GetCurrentDirectory();
            // The program's folder is read whatever the working directory, as when opening an
            // associated file starts the program in that file's folder.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            LanguageBase.LanguageCode = code;
            try
            {
                dynamic texts = new TrayBarTexts().Language;
                Assert.Equal(balloonText, (string)texts.BalloonText);
            }
            finally
            {
                LanguageBase.LanguageCode = before;
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void LanguageBase_ReadsKeyValueLinesInCodePage1253()
        {
            string before = LanguageBase.LanguageCode;
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", "Rules.el-GR.lang");
            File.WriteAllLines(file,
                new[] { "Title=Λίστα", "Sum=1+1=2", "Tab=Λίστα\tαναπαραγωγής", "Title=Τίτλος" }, Encoding.GetEncoding(1253));
            try
            {
                LanguageBase.LanguageCode = "el-GR";
                dynamic texts = new RulesTexts().Language;
                // The last line of a key wins, a value keeps its '=' and loses its tabs, and a
                // missing key reads null.
                Assert.Equal("Τίτλος", (string)texts.Title);
                Assert.Equal("1+1=2", (string)texts.Sum);
                Assert.Equal("Λίστααναπαραγωγής", (string)texts.Tab);
                Assert.Null(texts.Missing);

                // Without a file for the language every key reads null.
                LanguageBase.LanguageCode = "en-US";
                Assert.Null(((dynamic)new RulesTexts().Language).Title);
            }
            finally
            {
                LanguageBase.LanguageCode = before;
                File.Delete(file);
            }
        }
    }
}
