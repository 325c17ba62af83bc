namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// The audio codec inside a video stream.
    /// </summary>
    public enum AudioType
    {
        Mp3,
        Aac,
        Vorbis
    }
}
