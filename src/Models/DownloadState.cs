namespace OblaVik.Models
{
    /// <summary>
    /// The phase of a Download, derived from its Progress.
    /// </summary>
    public enum DownloadState
    {
        Waiting,
        Started,
        Finished
    }
}
