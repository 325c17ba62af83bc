/*
 * Tests YoutubeService against GData Atom XML served by a LocalServer. Entry and Feed build the
 * responses, and each test registers them by path. The service reaches the server either through a
 * full search URL or through the static FeedBase, which each test sets before its lookups. Search
 * reports through its SearchCompleted event, so the test waits on a blocking collection with a
 * timeout, while the other calls return task results or lists. The server's request log lets tests
 * check the query strings that were sent, and that no request is made when no usable link is
 * found.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OblaVik.Controls.HardCoded;
using OblaVik.Models;
using OblaVik.Services;
using Xunit;

namespace OblaVik.Tests
{
    public class YoutubeServiceTests
    {
        /// <summary>
        /// Declared on the root element only: a bare entry takes its prefixes from the enclosing
        /// Feed, while a document entry must carry them itself.
        /// </summary>
        private const string Namespaces = "xmlns='http://www.w3.org/2005/Atom' xmlns:media='http://search.yahoo.com/mrss/' "
            + "xmlns:gd='http://schemas.google.com/g/2005' xmlns:yt='http://gdata.youtube.com/schemas/2007'";

        /// <summary>A GData video entry; idForm is the text its id starts with (API v2 form by default).</summary>
        internal static string Entry(string youtubeId, string title, string idForm = "tag:youtube.com,2008:video:", bool document = false)
        {
            // The numbers follow the title length so that tests can predict them: a 7-character
            // title gives 420 seconds and 7000 views. Two thumbnails are written, and the tests
            // expect the first one to become the image.
            return (document ? "<?xml version='1.0' encoding='UTF-8'?><entry " + Namespaces + ">" : "<entry>")
                + "<id>" + idForm + youtubeId + "</id><published>2012-03-04T10:00:00.000Z</published>"
                + "<category scheme='http://schemas.google.com/g/2005#kind' term='http://gdata.youtube.com/schemas/2007#video'/>"
                + "<title type='text'>" + title + "</title><author><name>uploader of " + title + "</name></author>"
                + "<media:group><media:category label='Music' scheme='http://gdata.youtube.com/schemas/2007/categories.cat'>Music</media:category>"
                + "<media:description type='plain'>About " + title + "</media:description>"
                + "<media:thumbnail url='http://i.ytimg.example/vi/" + youtubeId + "/0.jpg'/><media:thumbnail url='http://i.ytimg.example/vi/" + youtubeId + "/1.jpg'/>"
                + "<yt:duration seconds='" + title.Length * 60 + "'/></media:group>"
                + "<gd:rating average='4.5' max='5' min='1' numRaters='10'/><yt:statistics favoriteCount='0' viewCount='" + title.Length * 1000 + "'/></entry>";
        }

        private static string Feed(params string[] entries)
        {
            return "<?xml version='1.0' encoding='UTF-8'?><feed " + Namespaces + "><id>http://gdata.youtube.com/feeds/api/videos</id>"
                + "<title type='text'>results</title>" + string.Concat(entries) + "</feed>";
        }

        [Fact]
        public void Search_ReadsTheFeedIntoVideos()
        {
            using (var server = new LocalServer())
            {
                // The second entry uses the older URL form of the id, so both id prefixes must
                // yield the bare YouTube id.
                server.Add("/feeds/api/videos", Feed(Entry("aaaaaaaaaa1", "Μουσική"), Entry("bbbbbbbbbb2", "Second", "http://gdata.youtube.com/feeds/api/videos/")));
                var youtube = new YoutubeService();
                var completed = new BlockingCollection<ObservableCollection<Video>>();
                youtube.SearchCompleted += (ObservableCollection<Video> list) => completed.Add(list);

                youtube.Search("greek music", 2, "viewCount", server.Address + "/feeds/api/videos", "someone",
                    new List<SearchCategories> { SearchCategories.Music, SearchCategories.News });

                // The result arrives only through the event; TryTake returns false if it has not
                // fired within 5 seconds.
                Assert.True(completed.TryTake(out ObservableCollection<Video> videos, 5000));
                Assert.Equal(new[] { "aaaaaaaaaa1", "bbbbbbbbbb2" }, videos.Select(v => v.YoutubeID));
                Video first = videos[0];
                Assert.Equal("Μουσική", first.Title);
                Assert.Equal("uploader of Μουσική", first.Author);
                Assert.Equal("About Μουσική", first.Description);
                // Μουσική has 7 characters, so Entry gave 7 × 60 seconds and 7 × 1000 views.
                Assert.Equal(420, first.Duration);
                Assert.Equal(7000, first.ViewCount);
                Assert.Equal("4.5", first.Rates);
                Assert.Equal("2012-03-04T10:00:00.000Z", first.PubDate);
                Assert.Equal("Music", first.Category);
                Assert.Equal("http://i.ytimg.example/vi/aaaaaaaaaa1/0.jpg", first.ImageUri);
                Assert.Equal(new Uri("http://i.ytimg.example/vi/aaaaaaaaaa1/0.jpg"), first.Image);
                // Unescaped so that the expected text can show the space and the '|' plainly; the
                // categories are joined by '|' in list order.
                string query = Uri.UnescapeDataString(server.Requests.Single().Query);
                Assert.Equal("?q=greek music&max-results=2&orderby=viewCount&author=someone&category=Music|News", query);

                // No uploader and no categories leave author and category out; an unreadable feed gives no videos.
                youtube.Search("x", 5, "relevance", server.Address + "/feeds/api/standardfeeds/most_popular", null, new List<SearchCategories>());
                Assert.True(completed.TryTake(out videos, 5000));
                Assert.Empty(videos);
                // Nothing in this query needs escaping, so the raw query is compared.
                Assert.Equal("?q=x&max-results=5&orderby=relevance", server.Requests.Last().Query);
            }
        }

        [Fact]
        public void ConvertFromYID_And_GetReleteadVideos_ReadTheLocalFeeds()
        {
            using (var server = new LocalServer())
            {
                server.Add("/feeds/api/videos/aaaaaaaaaa1", Entry("aaaaaaaaaa1", "First", document: true));
                server.Add("/feeds/api/videos/aaaaaaaaaa1/related", Feed(Entry("bbbbbbbbbb2", "Second"), Entry("ccccccccc33", "Third")));
                YoutubeService.FeedBase = server.Address + "/feeds/api/";

                // The second argument is kept as the video's ID, and the third is sent as the
                // query string.
                Video video = YoutubeService.ConvertFromYID("aaaaaaaaaa1", 7, "format=5&license=youtube").Result;
                Assert.Equal(7, video.ID);
                Assert.Equal("aaaaaaaaaa1", video.YoutubeID);
                Assert.Equal("First", video.Title);
                Assert.Equal("?format=5&license=youtube", server.Requests.Single().Query);

                // Related videos are read from the id's /related path under FeedBase.
                var related = YoutubeService.GetReleteadVideos("aaaaaaaaaa1").ToList();
                Assert.Equal(new[] { "bbbbbbbbbb2", "ccccccccc33" }, related.Select(v => v.YoutubeID));
                Assert.Equal(new[] { "Second", "Third" }, related.Select(v => v.Title));

                // No entry is served for this id, so the task faults and reading Result wraps the
                // failure in an AggregateException.
                Assert.Throws<AggregateException>(() => YoutubeService.ConvertFromYID("zzzzzzzzzz9").Result);
            }
        }

        [Theory]
        [InlineData("http://www.youtube.com/watch?v=Ab3_x-9Zq0Q", "Ab3_x-9Zq0Q")]
        [InlineData("https://youtube.com/watch?feature=player_embedded&v=Ab3_x-9Zq0Q&list=x", "Ab3_x-9Zq0Q")]
        [InlineData("look: youtu.be/Ab3_x-9Zq0Q!", "Ab3_x-9Zq0Q")]
        [InlineData("<iframe src=\"http://www.youtube.com/embed/Ab3_x-9Zq0Q?rel=0\">", "Ab3_x-9Zq0Q")]
        [InlineData("http://www.youtube.com/v/Ab3_x-9Zq0Q&feature=share", "Ab3_x-9Zq0Q")]
        [InlineData("http://www.example.com/watch?v=Ab3_x-9Zq0Q", null)]
        [InlineData("http://www.youtube.com/watch?v=Ab3_x-9Zq0Q123", null)]
        [InlineData("no link here", null)]
        public void ConvertYoutubeID_FindsTheIdOfEveryLinkForm(string link, string youtubeId)
        {
            // Only youtube.com and youtu.be links count, in the watch, embed, v and short forms,
            // with v found anywhere in the query; an id that runs past 11 characters, or one on
            // another host, gives null.
            Assert.Equal(youtubeId, YoutubeService.ConvertYoutubeID(link));
        }

        [Fact]
        public void DoWorkWithVideos_HandsOnEachLinkedVideo()
        {
            using (var server = new LocalServer())
            {
                server.Add("/feeds/api/videos/aaaaaaaaaa1", Entry("aaaaaaaaaa1", "First", document: true));
                server.Add("/feeds/api/videos/bbbbbbbbbb2", Entry("bbbbbbbbbb2", "Second", document: true));
                YoutubeService.FeedBase = server.Address + "/feeds/api/";
                var handed = new List<Video>();

                // The first video is linked twice, in the href and in the link text, yet it is
                // expected once; ccccccccc33 has no served entry.
                YoutubeService.DoWorkWithVideos(video => handed.Add(video),
                    "<a href=\"http://www.youtube.com/watch?feature=player_embedded&amp;v=aaaaaaaaaa1\">http://youtu.be/aaaaaaaaaa1</a>\n"
                    + "also http://www.youtube.com/embed/bbbbbbbbbb2, and a removed one: youtu.be/ccccccccc33", true);

                // Each video once, in order; the one that cannot be read is handed on as null.
                Assert.Equal(new[] { "aaaaaaaaaa1", "bbbbbbbbbb2", null }, handed.Select(v => v?.YoutubeID));
                // The title comes from the served entry, so each handed object is a full video
                // read from the feed, not just an id.
                Assert.Equal("Second", handed[1].Title);

                handed.Clear();
                int requests = server.Requests.Count;
                YoutubeService.DoWorkWithVideos(video => handed.Add(video), "nothing at www.example.com/watch?v=aaaaaaaaaa1", true);
                Assert.Empty(handed);
                // The unchanged request count shows that links on other hosts are dropped before
                // any lookup.
                Assert.Equal(requests, server.Requests.Count);
            }
        }
    }
}
