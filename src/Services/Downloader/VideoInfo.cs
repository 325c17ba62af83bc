namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// One downloadable stream of a video: its address, container, resolution and audio.
    /// Built by DownloadUrlResolver from a format code of the watch page.
    /// </summary>
    public class VideoInfo
    {
        internal VideoInfo(VideoType videoType, int resolution, AudioType audioType, int audioBitrate)
        {
            this.VideoType = videoType;
            this.Resolution = resolution;
            this.AudioType = audioType;
            this.AudioBitrate = audioBitrate;
        }

        /// <summary>
        /// Gets the address the stream is downloaded from.
        /// </summary>
        public string DownloadUrl { get; internal set; }

        /// <summary>
        /// Gets the title of the video, as the watch page gives it.
        /// </summary>
        public string Title { get; internal set; }

        public VideoType VideoType { get; private set; }

        /// <summary>
        /// Gets the height of the picture, e.g. 720.
        /// </summary>
        public int Resolution { get; private set; }

        public AudioType AudioType { get; private set; }

        /// <summary>
        /// Gets the bitrate of the audio, in kbit/s.
        /// </summary>
        public int AudioBitrate { get; private set; }

        /// <summary>
        /// True for Flash streams with Mp3 or Aac audio, the ones FlvFile can take the audio from.
        /// </summary>
        public bool CanExtractAudio
        {
            get { return this.VideoType == VideoType.Flash && (this.AudioType == AudioType.Mp3 || this.AudioType == AudioType.Aac); }
        }

        /// <summary>
        /// Gets the file extension of the video, e.g. ".mp4".
        /// </summary>
        public string VideoExtension
        {
            get
            {
                switch (this.VideoType)
                {
                    case VideoType.Flash:
                        return ".flv";
                    case VideoType.WebM:
                        return ".webm";
                    default:
                        return ".mp4";
                }
            }
        }

        /// <summary>
        /// Gets the file extension of the extracted audio, e.g. ".mp3".
        /// </summary>
        public string AudioExtension
        {
            get
            {
                switch (this.AudioType)
                {
                    case AudioType.Aac:
                        return ".aac";
                    case AudioType.Vorbis:
                        return ".ogg";
                    default:
                        return ".mp3";
                }
            }
        }
    }
}
