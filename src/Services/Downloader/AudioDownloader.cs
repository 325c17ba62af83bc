using System;
using System.IO;
using System.Net;

namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// Downloads a Flash stream to a temporary file and writes its audio to the save path.
    /// </summary>
    public class AudioDownloader : Downloader
    {
        /// <param name="video">A stream whose CanExtractAudio is true</param>
        /// <param name="savePath">Audio save path</param>
        public AudioDownloader(VideoInfo video, string savePath)
            : base(video, savePath)
        { }

        /// <summary>
        /// Occurs when the download of the stream has made progress.
        /// </summary>
        public event EventHandler<ProgressEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Downloads the stream, extracts its audio with FlvFile and raises DownloadFinished.
        /// Returns when the audio file is written; the temporary file is deleted either way.
        /// </summary>
        public override void Execute()
        {
            string tempPath = Path.GetTempFileName();

            OnDownloadStarted(EventArgs.Empty);

            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadProgressChanged += (sender, args) =>
                    {
                        var progressArgs = new ProgressEventArgs(args.ProgressPercentage);
                        OnProgressChanged(progressArgs);
                        if (DownloadProgressChanged != null)
                        {
                            DownloadProgressChanged(this, progressArgs);
                        }
                    };
                    // Waiting on the task rethrows a failed download (inside an AggregateException).
                    client.DownloadFileTaskAsync(new Uri(Video.DownloadUrl), tempPath).Wait();
                }

                new FlvFile(tempPath, SavePath).ExtractStreams();
            }
            finally
            {
                File.Delete(tempPath);
            }

            OnDownloadFinished(EventArgs.Empty);
        }
    }
}
