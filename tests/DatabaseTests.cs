/*
 * Exercises DatabaseObject, SimpleDatabase, DataCollection and DatabaseService against a live
 * MySQL test database. Every test makes its own rows under fresh random ids, so leftovers from
 * earlier runs and other tests do not match its queries. The tests change shared static state, the
 * connection string and the pending save lists, and restore it in finally blocks because later
 * tests read it too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OblaVik.Database;
using OblaVik.Models;
using OblaVik.Services;
using MySql.Data.MySqlClient;
using Xunit;

namespace OblaVik.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the database is set up before every one.
        /// </summary>
        public DatabaseTests()
        {
            TestSetup.UseDatabase();
        }

        /// <summary>
        /// Eleven characters of a fresh Guid, so each stored id is unique per run.
        /// </summary>
        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 11);
        }

        /// <summary>
        /// Seeding from a Guid keeps two calls in the same clock tick from drawing the same number.
        /// The range stays clear of fixed ids such as the 7 and 8 used below.
        /// </summary>
        private static int NewPlaylistId()
        {
            return new Random(Guid.NewGuid().GetHashCode()).Next(100000000, int.MaxValue);
        }

        [Fact]
        public async Task Create_GetById_Update_Delete_Count()
        {
            var db = new DatabaseObject<Video>();
            var youtubeId = NewId();

            var created = await db.Create(new Video { YoutubeID = youtubeId, PlaylistID = 7, AddedDate = DateTime.Now });
            Assert.True(created.ID > 0);
            Assert.Equal(youtubeId, created.YoutubeID);
            Assert.Equal(7, created.PlaylistID);
            // Count with an id counts only that row: 1 after Create, 0 after Delete.
            Assert.Equal(1, await db.Count(created.ID));
            Assert.True(await db.Count() >= 1);

            created.PlaylistID = 8;
            // Update and Delete are not awaited; the reads after them expect the change to be made
            // already.
            db.Update(created);
            Assert.Equal(8, (await db.GetById(created.ID)).PlaylistID);

            db.Delete(created);
            Assert.Equal(0, await db.Count(created.ID));
        }

        [Fact]
        public async Task Create_StampsTheGreekDate()
        {
            var greece = TimeZoneInfo.FindSystemTimeZoneById("Europe/Athens");
            var now = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, greece);

            // An old version, removed again, so that no update check sees it as news.
            var db = new DatabaseObject<Updater>();
            var updater = await db.Create(new Updater { Link = "http://127.0.0.1/setup", Version = "0.0.0" });
            db.Delete(updater);

            // Create fills Date itself, and it must lie within a minute of Greek local time now,
            // so a stamp taken in UTC falls outside the range.
            Assert.InRange(updater.Date.Value, now.AddMinutes(-1), now.AddMinutes(1));
        }

        [Fact]
        public async Task Where_Single_List()
        {
            var db = new DatabaseObject<Video>();
            int playlistId = NewPlaylistId();
            var first = await db.Create(new Video { YoutubeID = NewId(), PlaylistID = playlistId, AddedDate = DateTime.Now });
            var second = await db.Create(new Video { YoutubeID = NewId(), PlaylistID = playlistId, AddedDate = DateTime.Now });

            // Sorting the ids makes the check independent of the order Where returns rows in.
            Assert.Equal(new[] { first.ID, second.ID }, (await db.Where(v => v.PlaylistID == playlistId)).Select(v => v.ID).OrderBy(i => i));
            Assert.Equal(second.ID, (await db.Single(v => v.YoutubeID == second.YoutubeID)).ID);
            Assert.Null(await db.Single(v => v.YoutubeID == "none"));

            // Newest first.
            Assert.Equal(new[] { second.ID, first.ID }, new DatabaseObject<Video>().List.Where(v => v.PlaylistID == playlistId).Select(v => v.ID));

            // A failed read reaches the caller instead of an empty list.
            var good = DatabaseConnection.conString;
            // Pointing the shared connection string at a database that does not exist makes every
            // read fail; finally puts it back so later tests connect again.
            DatabaseConnection.conString = new MySqlConnectionStringBuilder(good) { Database = "no_such_db" }.ConnectionString;
            try
            {
                await Assert.ThrowsAnyAsync<Exception>(() => db.Where(v => true));
            }
            finally
            {
                DatabaseConnection.conString = good;
            }
        }

        /// <summary>
        /// A table class made only for this test, to give Properties a Boolean column.
        /// </summary>
        [Table(Name = "flags")]
        private class Flag : IsDatabaseObject
        {
            [Column("id", DataTypes.Integer, ColumnTypes.PrimaryKey)]
            public override int ID { get; set; }

            [Column("on", DataTypes.Boolean, ColumnTypes.Normal)]
            public bool On { get; set; }
        }

        [Fact]
        public void Properties_WritesBooleansAsOneOrZero()
        {
            var db = new DatabaseObject<Flag>();
            // Properties maps column names to the text of each value; a bool becomes "1" or "0",
            // not True or False.
            Assert.Equal("1", db.Properties(new Flag { On = true })["on"]);
            Assert.Equal("0", db.Properties(new Flag { On = false })["on"]);
        }

        [Fact]
        public async Task SimpleDatabase_Execute_BindsPlaceholders()
        {
            // The apostrophe checks that a term containing a quote survives the placeholders of
            // Execute.
            var term = "it's " + NewId();

            // The insert gives 1 for the one row written; the select after it gives the id of the
            // row it finds, which GetById then reads back.
            Assert.Equal(1, SimpleDatabase.Execute("INSERT INTO search_history (search_term, language) VALUES ('{0}', {1})", term, "en-US"));
            int id = SimpleDatabase.Execute("SELECT id FROM search_history WHERE search_term = \"{0}\"", term);

            Assert.Equal(term, (await new DatabaseObject<SearchHistory>().GetById(id)).SearchTerm);
            Assert.Throws<MySqlException>(() => SimpleDatabase.Execute("SELECT id FROM no_such_table"));
        }

        [Fact]
        public async Task DataCollection_Save_CreatesUpdatesAndRemoves()
        {
            var db = new DatabaseObject<Video>();
            int playlistId = NewPlaylistId();
            var changed = await db.Create(new Video { YoutubeID = NewId(), PlaylistID = playlistId, AddedDate = DateTime.Now });
            var removed = await db.Create(new Video { YoutubeID = NewId(), PlaylistID = playlistId, AddedDate = DateTime.Now });
            var added = new Video { YoutubeID = NewId(), PlaylistID = playlistId, AddedDate = DateTime.Now };
            var addedThenRemoved = new Video { YoutubeID = NewId(), PlaylistID = playlistId, AddedDate = DateTime.Now };
            changed.YoutubeID = NewId();

            // ObjectsToSave and ObjectsToRemove are static and shared, so they are emptied before
            // the test and again in finally, whether Save succeeds or throws.
            DataCollection<Video>.ObjectsToSave.Clear();
            DataCollection<Video>.ObjectsToRemove.Clear();
            // A playlist saved twice lists its videos twice.
            DataCollection<Video>.ObjectsToSave.AddRange(new[] { changed, added, added, addedThenRemoved });
            DataCollection<Video>.ObjectsToRemove.AddRange(new[] { removed, addedThenRemoved });
            try
            {
                DataCollection<Video>.Save();
            }
            finally
            {
                DataCollection<Video>.ObjectsToSave.Clear();
                DataCollection<Video>.ObjectsToRemove.Clear();
            }

            var stored = (await db.Where(v => v.PlaylistID == playlistId)).Select(v => v.YoutubeID).OrderBy(s => s);
            // After Save only two videos remain: the changed one under its new id and the added
            // one, stored once although listed twice. The removed one and the one both added and
            // removed are gone.
            Assert.Equal(new[] { changed.YoutubeID, added.YoutubeID }.OrderBy(s => s), stored);
        }

        [Fact]
        public async Task PublicPlaylists_OneRowPerPlaylist()
        {
            var name = "public " + NewId();
            var db = new DatabaseObject<PublicPlaylist>();
            int playlistId = new Random().Next(1000000, int.MaxValue);
            var first = await db.Create(new PublicPlaylist { PlaylistID = playlistId, Name = name });
            await db.Create(new PublicPlaylist { PlaylistID = playlistId, Name = name });

            // The test expects a read after this assignment to give the rows of the database, not
            // the empty list assigned here.
            DatabaseService.PublicPlaylists = Task.FromResult(new List<PublicPlaylist>());
            var rows = (await DatabaseService.PublicPlaylists).Where(p => p.PlaylistID == playlistId).ToList();

            // Two rows share one PlaylistID and the listing keeps one of them; its ID differs from
            // the first row's, so the newer row wins.
            Assert.Single(rows);
            Assert.Equal(name, rows[0].Name);
            Assert.NotEqual(first.ID, rows[0].ID); // newest first
        }
    }
}
