using System;
using System.Threading.Tasks;
using OblaVik.Database;
using OblaVik.Helpers;
using OblaVik.Models;
using OblaVik.ViewModels.AsyncTasks;
using Xunit;

namespace OblaVik.Tests
{
    /// <summary>
    /// The start-up steps of MainWindowAsyncTask that run without WPF. In the collection of the
    /// other tests that set SearchHistory.SearchTerms, so they do not run at the same time.
    /// </summary>
    [Collection("SearchHistory.SearchTerms")]
    public class StartTests
    {
        public StartTests()
        {
            TestSetup.UseDatabase();
        }

        [Fact]
        public async Task NewerVersion_IsTheNewestRowWhenAboveTheProgram()
        {
            var db = new DatabaseObject<Updater>();
            var newer = new Version(Product.Version.Major + 1, 0).ToString();

            await db.Create(new Updater { Version = newer, Link = "http://127.0.0.1/setup.exe" });
            Updater update = MainWindowAsyncTask.NewerVersion();
            Assert.Equal(newer, update.Version);
            Assert.Equal("http://127.0.0.1/setup.exe", update.Link);

            // A later row with the running version means there is nothing to offer.
            await db.Create(new Updater { Version = Product.Version.ToString(), Link = "http://127.0.0.1/old.exe" });
            Assert.Null(MainWindowAsyncTask.NewerVersion());
        }

        [Fact]
        public async Task LoadSearchTerms_FillsTheListFromStoredRows()
        {
            var term = "start " + Guid.NewGuid().ToString("N");
            await new DatabaseObject<SearchHistory>().Create(new SearchHistory { SearchTerm = term, Language = "en-US" });
            SearchHistory.SearchTerms = null;

            MainWindowAsyncTask.LoadSearchTerms();

            Assert.Contains(term, SearchHistory.SearchTerms);
        }
    }
}
