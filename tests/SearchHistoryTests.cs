using System;
using System.Collections.Generic;
using System.Linq;
using OblaVik.Database;
using OblaVik.Models;
using System.Threading.Tasks;
using Xunit;

namespace OblaVik.Tests
{
    public class SearchHistoryTests
    {
        public SearchHistoryTests()
        {
            TestSetup.UseDatabase();
        }

        [Fact]
        public async Task SaveSearchTerm_StoresANewTermOnce()
        {
            // A dashed term is new when its title and its number differ from a stored one's.
            var term = "Term " + Guid.NewGuid().ToString("N") + " - 1";
            SearchHistory.SearchTerms = new List<string> { "song - 12" };

            Assert.True(await SearchHistory.SaveSearchTerm(term));
            Assert.False(await SearchHistory.SaveSearchTerm(term.ToUpper()));

            Assert.Equal(new[] { "song - 12", term.ToLower() }, SearchHistory.SearchTerms);
            var row = (await new DatabaseObject<SearchHistory>().Where(h => h.SearchTerm == term.ToLower())).Single();
            Assert.Contains(row.Language, new[] { "el-GR", "en-US" });
        }

        [Theory]
        [InlineData("metallica")]           // contained in a stored term
        [InlineData("metallica one live")]  // extends a stored term
        [InlineData("wow remix")]           // extends "owo" once w and o are the same
        [InlineData("song - 3")]            // same text before the dash
        [InlineData("other - 12")]          // same part after the dash
        public async Task SaveSearchTerm_RejectsRelatedTerms(string term)
        {
            SearchHistory.SearchTerms = new List<string> { "metallica one", "owo", "song - 12" };

            Assert.False(await SearchHistory.SaveSearchTerm(term));
            Assert.Equal(3, SearchHistory.SearchTerms.Count);
        }
    }
}
