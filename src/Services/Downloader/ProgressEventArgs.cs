using System;

namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// Carries how far a download has come, from 0 to 100.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double progressPercentage)
        {
            this.ProgressPercentage = progressPercentage;
        }

        /// <summary>
        /// Gets the progress of the download, in percent.
        /// </summary>
        public double ProgressPercentage { get; private set; }
    }
}
