namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// The container of a video stream.
    /// </summary>
    public enum VideoType
    {
        Mp4,
        Flash,
        WebM
    }
}
