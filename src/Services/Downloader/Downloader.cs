using System;

namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// Base of the video and audio downloaders: keeps the chosen stream and the save path, and
    /// raises the download events that the subclasses report through the On... methods.
    /// </summary>
    public abstract class Downloader
    {
        /// <summary>
        /// Initializes the downloader with the stream to download and the file to write.
        /// </summary>
        /// <param name="video">The stream to download</param>
        /// <param name="savePath">The file the download is written to</param>
        protected Downloader(VideoInfo video, string savePath)
        {
            this.Video = video;
            this.SavePath = savePath;
        }

        /// <summary>
        /// Occurs when the download starts.
        /// </summary>
        public event EventHandler DownloadStarted;

        /// <summary>
        /// Occurs when the download has finished and the file is written.
        /// </summary>
        public event EventHandler DownloadFinished;

        /// <summary>
        /// Occurs when the download has made progress.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Gets the stream this downloader downloads.
        /// </summary>
        public VideoInfo Video { get; private set; }

        /// <summary>
        /// Gets the path of the file the download is written to.
        /// </summary>
        public string SavePath { get; private set; }

        /// <summary>
        /// Runs the download and returns when the file is written.
        /// </summary>
        public abstract void Execute();

        protected void OnDownloadStarted(EventArgs e)
        {
            if (this.DownloadStarted != null)
            {
                this.DownloadStarted(this, e);
            }
        }

        protected void OnDownloadFinished(EventArgs e)
        {
            if (this.DownloadFinished != null)
            {
                this.DownloadFinished(this, e);
            }
        }

        protected void OnProgressChanged(ProgressEventArgs e)
        {
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, e);
            }
        }
    }
}
