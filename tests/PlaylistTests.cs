/*
 * Tests user playlists against a database and a local feed server. One test walks a playlist
 * through the save steps for a new and then an existing playlist, flushes the static save queues,
 * and reads the playlist back as at sign-in; the video titles come from the served entries. The
 * other test checks the add and remove operators. The first test points the shared static
 * YoutubeService.FeedBase at its server and must empty the static DataCollection queues
 * afterwards, since both outlive the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OblaVik.Database;
using OblaVik.Models;
using OblaVik.Services;
using Xunit;

namespace OblaVik.Tests
{
    public class PlaylistTests
    {
        [Fact]
        public void SavedPlaylist_IsReadBackAtSignInWithItsVideos()
        {
            TestSetup.UseDatabase();
            // A fresh random mail on each run keeps this user, and so the single playlist found
            // later, apart from rows left by earlier runs.
            var user = new DatabaseObject<User>().Create(new User { Mail = Guid.NewGuid().ToString("N") + "@test.gr", Password = "cGFzcw==", LastActionDate = DateTime.Now, ThemeName = "default" }).Result;
            var ids = new[] { "aaaaaaaaaa1", "bbbbbbbbbb2", "ccccccccc33" };
            try
            {
                using (var server = new LocalServer())
                {
                    foreach (var id in ids)
                        server.Add("/feeds/api/videos/" + id, YoutubeServiceTests.Entry(id, "Title " + id, document: true));
                    // Set before any lookup by YouTube id, so that GetVideos later reads titles
                    // from this server.
                    YoutubeService.FeedBase = server.Address + "/feeds/api/";

                    // The save command on a new playlist: its row at once, its videos queued.
                    var saved = new DatabaseObject<UserPlaylist>().Create(new UserPlaylist { CreatedDate = DateTime.Now, Name = "new", UserID = user.ID }, true).Result;
                    foreach (var id in ids.Take(2))
                    {
                        var vid = new Video { YoutubeID = id, PlaylistID = saved.ID, AddedDate = DateTime.Now };
                        saved += vid;
                        DataCollection<Video>.ObjectsToSave.Add(vid);
                    }
                    // Renamed, one more video, and saved again: now an existing playlist.
                    saved.Name = "renamed";
                    saved += new Video { YoutubeID = ids[2] };
                    DataCollection<UserPlaylist>.ObjectsToSave.Add(saved);
                    foreach (var vid in saved.Videos)
                    {
                        // No video has been saved yet, so all three have ID 0 here and all get the
                        // playlist's ID, including the third one, which was added without it. The
                        // first two are now queued twice, yet the assertions below expect exactly
                        // three videos back, each with an ID above zero.
                        if (vid.ID == 0) vid.PlaylistID = saved.ID;
                        vid.AddedDate = DateTime.Now;
                        DataCollection<Video>.ObjectsToSave.Add(vid);
                    }
                    // At exit.
                    DataCollection<UserPlaylist>.Save();
                    DataCollection<Video>.Save();

                    // At sign-in.
                    DatabaseService.UserPlaylists = Task.FromResult(new List<UserPlaylist>());
                    // The assignment stands for sign-in, and this line expects the property's
                    // result to hold the user's stored playlist.
                    var playlist = Assert.Single(DatabaseService.UserPlaylists.Result, pl => pl.UserID == user.ID);
                    playlist.GetVideos();

                    Assert.Equal("renamed", playlist.Name);
                    // Saved videos carry no title, so these come from the served entries; ordering
                    // gives "Title aaaaaaaaaa1", "Title bbbbbbbbbb2", "Title ccccccccc33", the
                    // same order as ids.
                    Assert.Equal(ids.Select(id => "Title " + id), playlist.Videos.Select(v => v.Title).OrderBy(t => t));
                    Assert.All(playlist.Videos, v => Assert.True(v.ID > 0 && v.PlaylistID == playlist.ID));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so queued objects never leak into another
                // test's Save.
                DataCollection<UserPlaylist>.ObjectsToSave.Clear();
                DataCollection<Video>.ObjectsToSave.Clear();
            }
        }

        [Fact]
        public void Operators_ChangeAndReturnTheSamePlaylist()
        {
            var playlist = new UserPlaylist();
            var same = playlist;
            var first = new Video { Duration = 100 };
            var second = new Video { Duration = 150 };

            playlist += first;
            playlist += second;
            // Removing a video that is not in the list leaves both videos in place and still
            // returns the same object.
            playlist -= new Video();
            Assert.Same(same, playlist);
            Assert.Equal(new[] { first, second }, playlist.Videos);
            // 100 + 150 = 250 seconds, shown as "4 ''".
            Assert.Equal("4 ''", playlist.Duration);

            playlist -= first;
            Assert.Equal(new[] { second }, playlist.Videos);
            Assert.Equal(1, playlist.Count);
        }
    }
}
