using OblaVik.Database;
using OblaVik.Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace OblaVik.Models
{
    /// <summary>
    /// Contains the search history for the search page to have suggestive searching and suggestions
    /// </summary>
    [Table(Name = "search_history")]
    public class SearchHistory : IsDatabaseObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Notifier
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the property changed
        /// </summary>
        /// <param name="propName"></param>
        public void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// The list of search terms in history
        /// </summary>
        public static List<string> SearchTerms { get; set; }

        /// <summary>
        /// Saves the given search term to the history
        /// </summary>
        /// <param name="term"></param>
        public static async Task<bool> SaveSearchTerm(string term)
        {
            term = term.ToLower();
            // SearchTerms must be set first; every entry is compared, whatever its language.
            foreach (var exist in SearchHistory.SearchTerms)
            {
                var compare = exist.ToLower();
                if (compare.Equals(term))
                    return false;

                if (compare.Contains(term))
                    return false;

                // Treats w and o as equal and rejects a new term that extends a stored one.
                var foldedCompare = compare.Replace('w', 'o');
                var foldedTerm = term.Replace('w', 'o');
                if (foldedTerm.Contains(foldedCompare))
                    return false;

                if (compare.Contains('-') && term.Contains('-'))
                {
                    // Keeps the text up to two characters before the dash, dropping the space:
                    // "abc - 2" gives "abc". A dash at index 0 or 1 gives an empty prefix, which
                    // every stored prefix contains.
                    var notNumber = compare.Substring(0, Math.Max(0, compare.IndexOf('-') - 1));
                    var notNumberNew = term.Substring(0, Math.Max(0, term.IndexOf('-') - 1));

                    if (notNumber.Contains(notNumberNew))
                        return false;

                    // Rejects when the part after the dash is the stored one's, so stored
                    // "a - 12" blocks "b - 12" but not "b - 1".
                    var number = compare.Substring(compare.IndexOf('-') + 1);
                    var numberNew = term.Substring(term.IndexOf('-') + 1);

                    if (number.Equals(numberNew))
                        return false;
                }
            }

            // Added before the database write, so the term stays listed if Create throws.
            SearchHistory.SearchTerms.Add(term);
            var history = new DatabaseObject<SearchHistory>();
            var search = new SearchHistory()
            {
                SearchTerm = term,
                Language = LanguageBase.LanguageCode
            };

            await history.Create(search, true);

            return true;
        }

        /// <summary>
        /// The database identifier
        /// </summary>
        [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
        public override int ID { get; set; }

        /// <summary>
        /// The given search term
        /// </summary>
        [Column("search_term", DataTypes.Varchar, ColumnTypes.Normal)]
        public string SearchTerm { get; set; }

        /// <summary>
        /// The language link code
        /// </summary>
        [Column("language", DataTypes.Varchar, ColumnTypes.Normal)]
        public string Language { get; set; }
    }
}
