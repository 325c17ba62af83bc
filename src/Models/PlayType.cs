namespace OblaVik.Models
{
    /// <summary>
    /// Whether a playlist item is played as video or as audio only.
    /// </summary>
    public enum PlayType
    {
        Video,
        Audio
    }
}
