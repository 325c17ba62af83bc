/*
 * Loads per-language text for subclasses: a class marked with LanguageSettings gets its Language
 * object filled with key and value pairs read from a matching .lang file at construction.
 */
using OblaVik.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Markup;

namespace OblaVik.Languages
{
    public class LanguageBase
    {
        public static string LanguageCode = "el-GR";
        private string languagePath = null;
        private object _language = new DynamiExpando();

        public LanguageBase()
        {
            // Without a LanguageSettings attribute no file is read and Language stays an empty
            // DynamiExpando.
            if (this.GetType().GetCustomAttributes(typeof(LanguageSettings)).Count() > 0)
            {
                // Path "Main" with code el-GR gives "Languages/Main.el-GR.lang" in the program's
                // folder; LanguageCode is read here, so set it before construction.
                this.languagePath = string.Format("{0}.{1}.{2}"
                , Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", (this.GetType().GetCustomAttributes(typeof(LanguageSettings), true).FirstOrDefault() as LanguageSettings).Path)
                , LanguageCode
                , "lang");

                if (this.languagePath != null)
                {
                    // A missing file is not an error; Language simply keeps no members.
                    if (File.Exists(this.languagePath))
                    {
                        string[] langs = File.ReadAllLines(this.languagePath, System.Text.Encoding.GetEncoding(1253));

                        for (int i = 0; i < langs.Length; i++)
                        {
                            // Each line splits at its first '=': "Title=A=B\tC" stores key "Title"
                            // with value "A=BC"; a line with no '=' stores the whole line as key
                            // with an empty value.
                            string line = langs[i];
                            ((dynamic)this.Language).Members[line.Split('=')[0]] = string.Join("=", line.Split('=').Skip(1).ToArray()).Replace("\t", "");
                        }
                    }
                }
            }
        }

        public object Language
        {
            set { this._language = value; }
            get { return this._language; }
        }

    }
}
