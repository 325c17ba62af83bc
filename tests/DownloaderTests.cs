/*
 * Tests the download pipeline end to end with hand-built data served by a local HTTP server: watch
 * pages whose player config lists streams, and FLV files built byte by byte. DownloadUrlResolver
 * turns a page into VideoInfo entries. VideoDownloader and AudioDownloader fetch one entry's URL
 * to a file while raising progress and finished events, and FlvFile pulls the audio out of an FLV.
 * The last test checks the state a Download item shows as its progress moves.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using OblaVik.Models;
using OblaVik.Services.Downloader;
using Xunit;

namespace OblaVik.Tests
{
    public class DownloaderTests
    {
        /// <summary>
        /// Two runs of audio bytes that the FLV below wraps in separate tags; the extracted audio
        /// must be exactly both, in order.
        /// </summary>
        private static readonly byte[] Mp3Frames1 = { 0xFF, 0xFB, 0x90, 0x64, 1, 2, 3 };
        private static readonly byte[] Mp3Frames2 = { 0xFF, 0xFB, 0x90, 0x64, 4, 5 };

        /// <summary>A watch page whose player config lists the given streams, as the classic page did.</summary>
        private static string WatchPage(string title, params string[] streams)
        {
            string map = string.Join(",", streams).Replace("&", "\\u0026");
            return "<html><script>var ytplayer = ytplayer || {};ytplayer.config = {\"args\": {\"title\": \"" + title
                + "\", \"url_encoded_fmt_stream_map\": \"" + map + "\"}, \"assets\": {}};</script></html>";
        }

        private static string Stream(string url, int itag, string more = "")
        {
            // Escaping the stream URL keeps its own ? and & from being read as fields of the
            // entry, which are url, itag and any extras.
            return "url=" + Uri.EscapeDataString(url) + "&itag=" + itag + more;
        }

        /// <summary>An FLV file (header, then each tag with the previous tag's size before it).</summary>
        private static byte[] Flv(params (int type, byte[] data)[] tags)
        {
            var flv = new MemoryStream();
            // After the nine header bytes, the loop writes each tag in order: the previous tag's
            // size, a type byte, a three-byte data length, seven zero bytes and the data.
            flv.Write(new byte[] { (byte)'F', (byte)'L', (byte)'V', 1, 5, 0, 0, 0, 9 }, 0, 9);
            int previous = 0;
            foreach (var tag in tags)
            {
                flv.Write(BigEndian(previous, 4), 0, 4);
                flv.WriteByte((byte)tag.type);
                flv.Write(BigEndian(tag.data.Length, 3), 0, 3);
                flv.Write(new byte[7], 0, 7);
                flv.Write(tag.data, 0, tag.data.Length);
                // A tag's size is its 11 header bytes plus the data, so 3 data bytes give 14. The
                // first tag is preceded by 0, and one last size follows the final tag.
                previous = 11 + tag.data.Length;
            }
            flv.Write(BigEndian(previous, 4), 0, 4);
            return flv.ToArray();
        }

        private static byte[] BigEndian(int value, int count)
        {
            // Writes the low count bytes of value, most significant first: BigEndian(0x1234, 3)
            // gives 0x00, 0x12, 0x34.
            return Enumerable.Range(0, count).Select(i => (byte)(value >> (8 * (count - 1 - i)))).ToArray();
        }

        private static byte[] Mp3Flv()
        {
            // Only the two type 8 tags hold the MP3 frames; the type 18 and type 9 tags carry
            // other bytes, which the tests expect left out of the audio.
            return Flv((18, new byte[] { 2, 0, 10 }),
                       (8, new byte[] { 0x2F }.Concat(Mp3Frames1).ToArray()),
                       (9, new byte[] { 0x17, 1, 0, 0, 0, 9, 9 }),
                       (8, new byte[] { 0x2F }.Concat(Mp3Frames2).ToArray()));
        }

        [Fact]
        public void DownloadUrlResolver_MapsTheStreamsOfTheWatchPage()
        {
            using (var server = new LocalServer())
            {
                server.Add("/watch", WatchPage("Ζορμπάς live",
                    Stream("http://r1.example/videoplayback?id=1&itag=22", 22, "&sig=AB.CD&quality=hd720"),
                    Stream("http://r1.example/videoplayback?id=1&itag=5", 5),
                    Stream("http://r1.example/videoplayback?id=1&itag=34", 34),
                    Stream("http://r1.example/videoplayback?id=1&itag=43", 43),
                    Stream("http://r1.example/videoplayback?id=1&itag=37", 37, "&s=ENCIPHERED"),
                    Stream("http://r1.example/videoplayback?id=1&itag=999", 999)));
                server.Add("/removed", "<html>This video is unavailable.</html>");

                var videos = DownloadUrlResolver.GetDownloadUrls(server.Address + "/watch?v=abcdefghijk").ToList();

                // Of the six streams only four come back, in page order: the entry with s= and the
                // unknown itag 999 are dropped.
                Assert.Equal(new[] { VideoType.Mp4, VideoType.Flash, VideoType.Flash, VideoType.WebM }, videos.Select(v => v.VideoType).ToArray());
                Assert.Equal(new[] { 720, 240, 360, 360 }, videos.Select(v => v.Resolution));
                Assert.Equal(new[] { AudioType.Aac, AudioType.Mp3, AudioType.Aac, AudioType.Vorbis }, videos.Select(v => v.AudioType).ToArray());
                // Each itag fixes container, resolution and audio: 22 gives MP4 720 with AAC 192,
                // 5 gives Flash 240 with MP3 64, 34 gives Flash 360 with AAC 128, and 43 gives
                // WebM 360 with Vorbis 128.
                Assert.Equal(new[] { 192, 64, 128, 128 }, videos.Select(v => v.AudioBitrate));
                Assert.Equal(new[] { false, true, true, false }, videos.Select(v => v.CanExtractAudio));
                Assert.Equal(new[] { ".mp4", ".flv", ".flv", ".webm" }, videos.Select(v => v.VideoExtension));
                Assert.Equal(new[] { ".aac", ".mp3", ".aac", ".ogg" }, videos.Select(v => v.AudioExtension));
                // A plain signature given as sig is appended to the URL as signature.
                Assert.Equal("http://r1.example/videoplayback?id=1&itag=22&signature=AB.CD", videos[0].DownloadUrl);
                Assert.Equal("http://r1.example/videoplayback?id=1&itag=5", videos[1].DownloadUrl);
                Assert.All(videos, v => Assert.Equal("Ζορμπάς live", v.Title));

                // A page without the player config raises VideoNotAvailableException instead of
                // giving an empty list.
                Assert.Throws<VideoNotAvailableException>(() => DownloadUrlResolver.GetDownloadUrls(server.Address + "/removed"));
            }
        }

        [Fact]
        public void VideoDownloader_Execute_WritesTheStreamWithProgressAndFinished()
        {
            // 300000 bytes counting 0 to 255 over and over, since the byte cast wraps, so a
            // dropped or shifted chunk changes the file.
            byte[] content = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp4");
            using (var server = new LocalServer())
            {
                server.Add("/videoplayback", content);
                server.Add("/watch", WatchPage("clip",
                    Stream(server.Address + "/videoplayback?id=1", 18),
                    Stream(server.Address + "/missing?id=1", 22)));
                // Entry 0 is the served file; entry 1 points at a path the server does not serve.
                var videos = DownloadUrlResolver.GetDownloadUrls(server.Address + "/watch").ToList();

                var downloader = new VideoDownloader(videos[0], path);
                // Progress goes into a concurrent queue and is awaited with SpinUntil, so reports
                // raised on another thread or shortly after Execute returns still count.
                var progress = new ConcurrentQueue<double>();
                int finished = 0;
                downloader.DownloadProgressChanged += (s, e) => progress.Enqueue(e.ProgressPercentage);
                downloader.DownloadFinished += (s, e) => finished++;
                downloader.Execute();

                Assert.Equal(content, File.ReadAllBytes(path));
                Assert.Equal(1, finished);
                Assert.True(SpinWait.SpinUntil(() => progress.Contains(100), 2000));

                // A failed download is thrown by Execute and raises no DownloadFinished.
                var failing = new VideoDownloader(videos[1], path + ".2");
                failing.DownloadFinished += (s, e) => finished++;
                Assert.Throws<WebException>(() => failing.Execute());
                Assert.Equal(1, finished);
            }
            File.Delete(path);
            File.Delete(path + ".2");
        }

        [Fact]
        public void VideoDownloader_SizeBytes_ReleasesItsConnection()
        {
            using (var server = new LocalServer())
            {
                server.Add("/videoplayback", new byte[1000]);
                server.Add("/watch", WatchPage("clip", Stream(server.Address + "/videoplayback?id=1", 18)));
                VideoInfo video = DownloadUrlResolver.GetDownloadUrls(server.Address + "/watch").Single();
                // With one connection to the server, a size read that keeps it open blocks the next.
                ServicePointManager.FindServicePoint(new Uri(server.Address)).ConnectionLimit = 1;

                Assert.Equal(1000, new VideoDownloader(video, "unused").SizeBytes);
                // If the first SizeBytes left its response open, the second would wait for the
                // only connection, and the five-second Wait would return false.
                Assert.True(Task.Run(() => new VideoDownloader(video, "unused").SizeBytes).Wait(5000));
            }
        }

        [Fact]
        public void AudioDownloader_Execute_WritesTheAudioOfTheStream()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp3");
            using (var server = new LocalServer())
            {
                server.Add("/videoplayback", Mp3Flv());
                server.Add("/watch", WatchPage("song", Stream(server.Address + "/videoplayback?id=2", 5)));
                // The itag 5 entry is the only stream and the one picked, a Flash entry with MP3
                // audio.
                VideoInfo video = DownloadUrlResolver.GetDownloadUrls(server.Address + "/watch").Single(v => v.CanExtractAudio);

                var downloader = new AudioDownloader(video, path);
                var progress = new ConcurrentQueue<double>();
                int finished = 0;
                downloader.DownloadProgressChanged += (s, e) => progress.Enqueue(e.ProgressPercentage);
                downloader.DownloadFinished += (s, e) => finished++;
                downloader.Execute();

                // The MP3 file holds just the frames of the audio tags, with nothing before,
                // between or after them.
                Assert.Equal(Mp3Frames1.Concat(Mp3Frames2), File.ReadAllBytes(path));
                Assert.Equal(1, finished);
                Assert.True(SpinWait.SpinUntil(() => progress.Contains(100), 2000));
            }
            File.Delete(path);
        }

        [Fact]
        public void FlvFile_ExtractStreams_WritesExactlyTheAudio()
        {
            string flv = Path.GetTempFileName();
            string audio = Path.GetTempFileName();

            File.WriteAllBytes(flv, Mp3Flv());
            // ExtractStreams reads the FLV at the first path and writes only its audio to the
            // second.
            new FlvFile(flv, audio).ExtractStreams();
            Assert.Equal(Mp3Frames1.Concat(Mp3Frames2), File.ReadAllBytes(audio));

            // Aac: the sequence header (LC, 44100 Hz, stereo) gives each raw frame its ADTS header.
            File.WriteAllBytes(flv, Flv((8, new byte[] { 0xAF, 0, 0x12, 0x10 }),
                                        (9, new byte[] { 0x17, 1, 2 }),
                                        (8, new byte[] { 0xAF, 1, 0x21, 0x22, 0x23 })));
            new FlvFile(flv, audio).ExtractStreams();
            // The sequence header tag writes nothing itself; the one raw frame comes out as a
            // seven-byte header followed by its three data bytes, and the video tag adds nothing.
            Assert.Equal(new byte[] { 0xFF, 0xF1, 0x50, 0x80, 0x01, 0x5F, 0xFC, 0x21, 0x22, 0x23 }, File.ReadAllBytes(audio));

            File.WriteAllText(flv, "<html>not a video</html>");
            // A file that is not FLV, such as an HTML page, throws InvalidDataException instead of
            // producing empty audio.
            Assert.Throws<InvalidDataException>(() => new FlvFile(flv, audio).ExtractStreams());

            File.Delete(flv);
            File.Delete(audio);
        }

        [Fact]
        public void Download_StateAndCanRemove_FollowProgress()
        {
            // A new Download is waiting and can be removed; at 40 it counts as started and cannot
            // be removed; at 100 it is finished and removable again.
            var download = new Download();
            Assert.Equal(DownloadState.Waiting, download.State);
            Assert.True(download.CanRemove);

            download.Progress = 40;
            Assert.Equal(DownloadState.Started, download.State);
            Assert.False(download.CanRemove);

            download.Progress = 100;
            Assert.Equal(DownloadState.Finished, download.State);
            Assert.True(download.CanRemove);
            // At 100 the download part stays visible until Finished is set, which swaps it for the
            // finished part.
            Assert.Equal("Visible", download.VisibilityForDownload);

            download.Finished = true;
            Assert.Equal("Visible", download.VisibilityForFinished);
            Assert.Equal("Collapsed", download.VisibilityForDownload);
        }
    }
}
