using OblaVik.Controls.HardCoded;
using OblaVik.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace OblaVik.Services
{
    public delegate void SearchCompletedHandler(ObservableCollection<Video> list);

    /// <summary>
    /// Reads videos from YouTube's GData video feeds (Atom) and finds YouTube links in text.
    /// </summary>
    public class YoutubeService
    {
        /// <summary>
        /// Base address of the video feeds; "videos/{id}" and "videos/{id}/related" are read
        /// under it.
        /// </summary>
        public static string FeedBase = "http://gdata.youtube.com/feeds/api/";

        /// <summary>
        /// The 11-character video id of a watch?v=, watch?...&amp;v=, youtu.be/, embed/ or v/ link.
        /// </summary>
        private static readonly Regex YoutubeLink = new Regex(
            @"(?:youtube\.com/(?:watch\?(?:[^\s""'<>]*?&(?:amp;)?)?v=|embed/|v/)|youtu\.be/)([A-Za-z0-9_-]{11})(?![A-Za-z0-9_-])",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// Raised when a search has ended, with the videos found (none when the feed could not be
        /// read), on the thread that called Search when that thread has a synchronization context.
        /// </summary>
        public event SearchCompletedHandler SearchCompleted;

        #region Search
        /// <summary>
        /// Reads the feed in the background, e.g. feed?q=query&amp;max-results=16&amp;orderby=relevance,
        /// adding author= for an uploader and category= for the categories (any of them), then
        /// raises SearchCompleted.
        /// </summary>
        /// <param name="feed">The videos feed or a standard feed, e.g. .../standardfeeds/most_popular</param>
        /// <param name="uploader">The uploader's name, or null for any</param>
        public void Search(string query, int maxResults, string orderBy, string feed, string uploader, List<SearchCategories> categories)
        {
            string url = feed + "?q=" + Uri.EscapeDataString(query) + "&max-results=" + maxResults + "&orderby=" + orderBy;
            if (uploader != null)
            {
                url += "&author=" + Uri.EscapeDataString(uploader);
            }
            if (categories != null && categories.Count > 0)
            {
                url += "&category=" + Uri.EscapeDataString(string.Join("|", categories));
            }

            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                var list = new ObservableCollection<Video>();
                try
                {
                    foreach (Video video in ReadFeed(url))
                    {
                        list.Add(video);
                    }
                }
                catch (WebException) { }
                catch (XmlException) { }

                if (context != null)
                {
                    context.Post(state => OnSearchCompleted(list), null);
                }
                else
                {
                    OnSearchCompleted(list);
                }
            });
        }

        private void OnSearchCompleted(ObservableCollection<Video> list)
        {
            if (SearchCompleted != null)
            {
                SearchCompleted(list);
            }
        }
        #endregion

        #region Single and related videos
        /// <summary>
        /// Reads one video's entry (videos/{youtubeId}, with ?extra when given) in the background.
        /// </summary>
        /// <param name="id">The video's database id, kept as its ID</param>
        /// <param name="extra">Query parameters, e.g. "format=5&amp;license=youtube"</param>
        public static Task<Video> ConvertFromYID(string youtubeId, int id = 0, string extra = null)
        {
            return Task.Run(() =>
            {
                XmlDocument doc = Load(FeedBase + "videos/" + youtubeId + (string.IsNullOrEmpty(extra) ? "" : "?" + extra));
                Video video = ReadEntry(doc.DocumentElement, Namespaces(doc));
                video.ID = id;
                return video;
            });
        }

        /// <summary>
        /// Reads the related-videos feed of a video.
        /// </summary>
        public static IEnumerable<Video> GetReleteadVideos(string youtubeId)
        {
            return ReadFeed(FeedBase + "videos/" + youtubeId + "/related");
        }
        #endregion

        #region Links in text
        /// <summary>
        /// The video id of a YouTube link, or null when the text holds none.
        /// </summary>
        public static string ConvertYoutubeID(string link)
        {
            Match match = YoutubeLink.Match(link);
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// Reads every video linked in the text, in order, and hands each to onEachVideo before it
        /// returns; a video that cannot be read is handed on as null.
        /// </summary>
        /// <param name="distinct">True to hand on a video linked more than once only once</param>
        public static void DoWorkWithVideos(Action<Video> onEachVideo, string text, bool distinct)
        {
            IEnumerable<string> ids = YoutubeLink.Matches(text).Cast<Match>().Select(match => match.Groups[1].Value);
            if (distinct)
            {
                ids = ids.Distinct();
            }

            foreach (string youtubeId in ids.ToList())
            {
                Video video = null;
                try
                {
                    video = ConvertFromYID(youtubeId).Result;
                }
                catch (AggregateException) { }
                onEachVideo(video);
            }
        }
        #endregion

        #region Feed reading
        private static XmlDocument Load(string url)
        {
            var doc = new XmlDocument();
            using (var client = new WebClient())
            {
                doc.Load(new MemoryStream(client.DownloadData(url)));
            }
            return doc;
        }

        private static XmlNamespaceManager Namespaces(XmlDocument doc)
        {
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("atom", "http://www.w3.org/2005/Atom");
            ns.AddNamespace("media", "http://search.yahoo.com/mrss/");
            ns.AddNamespace("gd", "http://schemas.google.com/g/2005");
            ns.AddNamespace("yt", "http://gdata.youtube.com/schemas/2007");
            return ns;
        }

        private static List<Video> ReadFeed(string url)
        {
            XmlDocument doc = Load(url);
            XmlNamespaceManager ns = Namespaces(doc);
            return doc.DocumentElement.SelectNodes("atom:entry", ns).Cast<XmlNode>().Select(entry => ReadEntry(entry, ns)).ToList();
        }

        /// <summary>
        /// Reads an Atom entry of a video. Its id ends with the video id
        /// (.../videos/{id} or tag:youtube.com,2008:video:{id}).
        /// </summary>
        private static Video ReadEntry(XmlNode entry, XmlNamespaceManager ns)
        {
            string id = Value(entry, "atom:id", ns);
            List<string> thumbnails = entry.SelectNodes("media:group/media:thumbnail/@url", ns).Cast<XmlNode>().Select(url => url.Value).ToList();
            int duration, viewCount;
            int.TryParse(Value(entry, "media:group/yt:duration/@seconds", ns), out duration);
            int.TryParse(Value(entry, "yt:statistics/@viewCount", ns), out viewCount);

            return new Video
            {
                YoutubeID = id.Substring(Math.Max(id.LastIndexOf('/'), id.LastIndexOf(':')) + 1),
                Title = Value(entry, "atom:title", ns),
                Author = Value(entry, "atom:author/atom:name", ns),
                Description = Value(entry, "media:group/media:description", ns),
                Duration = duration,
                ViewCount = viewCount,
                Rates = Value(entry, "gd:rating/@average", ns),
                PubDate = Value(entry, "atom:published", ns),
                Category = Value(entry, "media:group/media:category/@label", ns),
                ImageUri = thumbnails.FirstOrDefault(),
                // Video.Image takes the first of Images, so Images stays null when there are none.
                Images = thumbnails.Count > 0 ? thumbnails : null
            };
        }

        private static string Value(XmlNode node, string xpath, XmlNamespaceManager ns)
        {
            XmlNode found = node.SelectSingleNode(xpath, ns);
            return found == null ? null : found.InnerText;
        }
        #endregion
    }
}
