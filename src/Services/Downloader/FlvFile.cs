using System;
using System.IO;

namespace OblaVik.Services.Downloader
{
    /// <summary>
    /// An FLV file whose audio can be written out on its own: Mp3 audio as its raw frames, Aac
    /// audio as ADTS frames (each frame with the header built from the stream's
    /// AudioSpecificConfig), so that the output plays as an .mp3 or .aac file.
    /// </summary>
    public class FlvFile
    {
        private const int AudioTag = 8;
        private const int AacFormat = 10;

        private readonly string inputPath;
        private readonly string outputPath;

        /// <param name="inputPath">The FLV file to read</param>
        /// <param name="outputPath">The audio file to write</param>
        public FlvFile(string inputPath, string outputPath)
        {
            this.inputPath = inputPath;
            this.outputPath = outputPath;
        }

        /// <summary>
        /// Reads the FLV header and every tag, and writes the audio of the audio tags to the
        /// output file. Video and script tags are skipped; a cut-off last tag ends the reading.
        /// </summary>
        /// <exception cref="InvalidDataException">The input is not an FLV file, or Aac audio comes before its config.</exception>
        public void ExtractStreams()
        {
            using (FileStream input = File.OpenRead(this.inputPath))
            {
                // "FLV", version, flags, and the 32-bit offset of the first tag (9 in version 1).
                byte[] header = ReadBytes(input, 9);
                if (header.Length < 9 || header[0] != 'F' || header[1] != 'L' || header[2] != 'V')
                {
                    throw new InvalidDataException(this.inputPath + " is not an FLV file.");
                }
                input.Seek(BigEndian(header, 5, 4), SeekOrigin.Begin);

                using (FileStream output = File.Create(this.outputPath))
                {
                    byte[] aacConfig = null;
                    while (true)
                    {
                        // The previous tag's size (4 bytes), then the tag header: type (1), data
                        // size (3), timestamp (4) and stream id (3).
                        byte[] tagHeader = ReadBytes(input, 15);
                        if (tagHeader.Length < 15)
                        {
                            break;
                        }
                        int dataSize = (int)BigEndian(tagHeader, 5, 3);
                        byte[] data = ReadBytes(input, dataSize);
                        if (data.Length < dataSize)
                        {
                            break;
                        }
                        if ((tagHeader[4] & 0x1F) != AudioTag || dataSize < 2)
                        {
                            continue;
                        }

                        // The first byte holds the sound format in its high four bits.
                        if (data[0] >> 4 != AacFormat)
                        {
                            output.Write(data, 1, dataSize - 1);
                        }
                        else if (data[1] == 0)
                        {
                            // Aac sequence header: the AudioSpecificConfig of the stream.
                            aacConfig = new byte[] { data[2], data[3] };
                        }
                        else
                        {
                            if (aacConfig == null)
                            {
                                throw new InvalidDataException(this.inputPath + " has Aac audio before its AudioSpecificConfig.");
                            }
                            output.Write(AdtsHeader(aacConfig, dataSize - 2), 0, 7);
                            output.Write(data, 2, dataSize - 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The 7-byte ADTS header (MPEG-4, no CRC) of one Aac frame. The AudioSpecificConfig
        /// starts with the object type (5 bits), the sampling frequency index (4) and the channel
        /// configuration (4); ADTS stores the object type less one as its profile.
        /// </summary>
        private static byte[] AdtsHeader(byte[] config, int frameLength)
        {
            int profile = (config[0] >> 3) - 1;
            int frequency = ((config[0] & 0x07) << 1) | (config[1] >> 7);
            int channels = (config[1] >> 3) & 0x0F;
            int length = frameLength + 7;

            return new byte[]
            {
                0xFF,
                0xF1,
                (byte)(((profile & 0x03) << 6) | (frequency << 2) | (channels >> 2)),
                (byte)(((channels & 0x03) << 6) | (length >> 11)),
                (byte)((length >> 3) & 0xFF),
                (byte)(((length & 0x07) << 5) | 0x1F),
                0xFC
            };
        }

        private static uint BigEndian(byte[] bytes, int offset, int count)
        {
            uint value = 0;
            for (int i = offset; i < offset + count; i++)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }

        /// <summary>
        /// Reads up to count bytes; fewer only at the end of the file.
        /// </summary>
        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            int n;
            while (read < count && (n = stream.Read(buffer, read, count - read)) > 0)
            {
                read += n;
            }
            if (read < count)
            {
                Array.Resize(ref buffer, read);
            }
            return buffer;
        }
    }
}
