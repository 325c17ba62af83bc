using System;
using System.Net;
using System.Threading;

namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// Raised by DownloadUrlResolver when the watch page carries no stream list; it carries no
    /// message or inner exception.
    /// </summary>
    public class VideoNotAvailableException : Exception
    {
        public VideoNotAvailableException()
        { }
    }

    /// <summary>
    /// Provides methods for downloading videos.
    /// </summary>
    public class VideoDownloader : Downloader
    {
        private long _sizeBytes = 0;
        private WebClient client = new WebClient();

        /// <summary>
        /// Initializes the VideoDownloader class, with save path and video, used to perform downloads
        /// </summary>
        /// <param name="video">A YouTube video</param>
        /// <param name="savePath">Video save path</param>
        public VideoDownloader(VideoInfo video, string savePath)
            : base(video, savePath)
        { }

        /// <summary>
        /// Occurs when the downloader has made progress.
        /// </summary>
        public event EventHandler<ProgressEventArgs> DownloadProgressChanged;

        public event EventHandler<long> ReceivedBytesChanged;

        /// <summary>
        /// Gets the size of the video, in bytes.
        /// </summary>
        public long SizeBytes
        {
            // Zero means "not fetched yet". A response without Content-Length converts to 0, so
            // the next read asks the server again.
            get
            {
                if (this._sizeBytes == 0)
                {
                    // Opens a separate connection just to read the headers, independent of the
                    // download client.
                    using (var webClient = new WebClient())
                    using (webClient.OpenRead(Video.DownloadUrl))
                    {
                        this._sizeBytes = Convert.ToInt64(webClient.ResponseHeaders["Content-Length"]);
                    }
                }

                return this._sizeBytes;
            }
        }

        /// <summary>
        /// Cancels the current download operation.
        /// </summary>
        public void Cancel()
        {
            // Disposing right after requesting cancellation leaves this client unusable; Execute
            // builds a new one for each run.
            client.CancelAsync();

            client.Dispose();
        }

        /// <summary>
        /// Executes the download operation.
        /// </summary>
        /// <exception cref="Exception">An exception occured while downloading.  Attempt to handle the specific exception.</exception>
        public override void Execute()
        {
            // Blocks the calling thread until the completion callback signals, so Execute returns
            // only after the file is written.
            var handle = new ManualResetEvent(false);

            // A fresh client per run, so a client disposed by an earlier Cancel is never reused.
            client.Dispose();
            client = new WebClient();
            // A failed download is rethrown by Execute on the calling thread; thrown in this
            // callback, it would end the program and leave Execute waiting.
            Exception error = null;
            client.DownloadFileCompleted += (sender, args) =>
            {
                error = args.Error;

                handle.Set();
            };

            // BytesReceived is the running total for this download, not the size of the latest
            // chunk.
            client.DownloadProgressChanged += (sender, args) =>
                                              {
                                                  var progressArgs = new ProgressEventArgs(args.ProgressPercentage);
                                                  // The same progress value reaches base-class
                                                  // listeners and this class's own event.
                                                  OnProgressChanged(progressArgs);
                                                  if (ReceivedBytesChanged != null)
                                                  {
                                                      ReceivedBytesChanged(this,args.BytesReceived);
                                                  }
                                                  if (DownloadProgressChanged != null)
                                                  {
                                                      DownloadProgressChanged(this,progressArgs);
                                                  }
                                              };

            // sometimes the download can be huge, let's do it async

            OnDownloadStarted(EventArgs.Empty);

            try
            {
                client.DownloadFileAsync(new Uri(Video.DownloadUrl), SavePath);
                handle.WaitOne();
                if (error != null)
                {
                    throw error;
                }
            }
            finally
            {
                // Releases the wait handle and the client even when the Uri is rejected or the
                // call throws. OnDownloadFinished is then skipped.
                handle.Close();
                client.Dispose();
            }

            OnDownloadFinished(EventArgs.Empty);
        }
    }
}
