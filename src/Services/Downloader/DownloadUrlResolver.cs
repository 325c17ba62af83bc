using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// Reads the downloadable streams of a video from its watch page.
    /// </summary>
    public static class DownloadUrlResolver
    {
        /// <summary>
        /// The classic format codes (itag): container, picture height, audio codec and audio
        /// bitrate. Streams with any other code are left out.
        /// </summary>
        private static readonly Dictionary<int, VideoInfo> Formats = new Dictionary<int, VideoInfo>
        {
            { 5, new VideoInfo(VideoType.Flash, 240, AudioType.Mp3, 64) },
            { 6, new VideoInfo(VideoType.Flash, 270, AudioType.Mp3, 64) },
            { 34, new VideoInfo(VideoType.Flash, 360, AudioType.Aac, 128) },
            { 35, new VideoInfo(VideoType.Flash, 480, AudioType.Aac, 128) },
            { 18, new VideoInfo(VideoType.Mp4, 360, AudioType.Aac, 96) },
            { 22, new VideoInfo(VideoType.Mp4, 720, AudioType.Aac, 192) },
            { 37, new VideoInfo(VideoType.Mp4, 1080, AudioType.Aac, 192) },
            { 43, new VideoInfo(VideoType.WebM, 360, AudioType.Vorbis, 128) },
            { 44, new VideoInfo(VideoType.WebM, 480, AudioType.Vorbis, 128) },
            { 45, new VideoInfo(VideoType.WebM, 720, AudioType.Vorbis, 192) },
            { 46, new VideoInfo(VideoType.WebM, 1080, AudioType.Vorbis, 192) }
        };

        /// <summary>
        /// Downloads the watch page and returns its streams, in the order the page lists them.
        /// The page's player config carries them in url_encoded_fmt_stream_map: comma-separated
        /// entries, each a URL-encoded query with url, itag and, for some, a plain sig.
        /// Enciphered signatures (s) are not read, so those streams are left out.
        /// </summary>
        /// <param name="videoUrl">The address of the watch page, e.g. http://youtube.com/watch?v=...</param>
        /// <exception cref="VideoNotAvailableException">The page carries no stream list.</exception>
        public static IEnumerable<VideoInfo> GetDownloadUrls(string videoUrl)
        {
            string page;
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                page = client.DownloadString(videoUrl);
            }

            // ytplayer.config = {"args": {"title": ..., "url_encoded_fmt_stream_map": ...}, ...};
            int config = page.IndexOf("ytplayer.config", StringComparison.Ordinal);
            int start = config < 0 ? -1 : page.IndexOf('{', config);
            if (start < 0)
            {
                throw new VideoNotAvailableException();
            }
            var args = JObject.Load(new JsonTextReader(new StringReader(page.Substring(start))))["args"];
            string map = args == null ? null : (string)args["url_encoded_fmt_stream_map"];
            if (string.IsNullOrEmpty(map))
            {
                throw new VideoNotAvailableException();
            }
            string title = (string)args["title"];

            var videos = new List<VideoInfo>();
            foreach (string entry in map.Split(','))
            {
                Dictionary<string, string> values = ParseQuery(entry);
                int itag;
                VideoInfo format;
                if (!values.ContainsKey("url") || values.ContainsKey("s")
                    || !values.ContainsKey("itag") || !int.TryParse(values["itag"], out itag)
                    || !Formats.TryGetValue(itag, out format))
                {
                    continue;
                }

                string url = values["url"];
                if (values.ContainsKey("sig") && !url.Contains("signature="))
                {
                    url += (url.Contains("?") ? "&" : "?") + "signature=" + values["sig"];
                }

                videos.Add(new VideoInfo(format.VideoType, format.Resolution, format.AudioType, format.AudioBitrate)
                {
                    DownloadUrl = url,
                    Title = title
                });
            }

            return videos;
        }

        /// <summary>
        /// Splits a URL-encoded query ("a=1&amp;b=x%2Fy") into its decoded values.
        /// </summary>
        private static Dictionary<string, string> ParseQuery(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in query.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    values[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
                }
            }
            return values;
        }
    }
}
