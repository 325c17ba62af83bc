using System;
using System.Linq;

namespace OblaVik.Languages
{
    /// <summary>
    /// A class that helps to annotate properties of <code>WindowsSetting</code>
    /// classes to be automatic changed by the <code>Language.Change()</code>.
    /// </summary>
    public class LanguageSettings : Attribute
    {
        /// <summary>
        /// The dependency path, starting from the root of LanguageIntermediate object tree.
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Creates a new annotation object without a path.
        /// </summary>
        public LanguageSettings() { }
        /// <summary>
        /// Creates a new annotation object containing the dependency path
        /// essential resource or the name identifier of the target resource.
        /// </summary>
        /// <param name="path">The dependency path starting from root to essential
        /// resource</param>
        public LanguageSettings(string path)
        {
            // The path is stored as given, with no null or empty check. Without AttributeUsage,
            // the attribute can mark any target, but only once per target.
            Path = path;
        }
    }
}
