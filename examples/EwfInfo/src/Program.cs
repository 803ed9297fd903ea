/*
 * Computes the media size and MD5 of an EWF image by reading it through EWFReader in 64 KiB
 * chunks. FolderSegmentStreamProvider gives the reader the segment files it asks for and keeps
 * every stream it opens until Close disposes them all. Main returns 0 on success, 1 when any
 * exception is caught and 2 on a wrong argument count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using QUABEVIK.Libewfcs;

namespace EwfInfo
{
    /// <summary>
    /// Segments named image.E01, image.E02, ... (after E99: EAA, EAB, ...) in one folder.
    /// </summary>
    public class FolderSegmentStreamProvider : IEWFSegmentStreamProvider
    {
        /// <summary>
        /// Streams stay open here until Close, so Close must come only after the reader has
        /// finished reading.
        /// </summary>
        private List<Stream> m_streams = new List<Stream>();

        public bool IsValidFirstSegmentName(string segmentName)
        {
            return segmentName.EndsWith(".E01", StringComparison.OrdinalIgnoreCase);
        }

        public Stream GetStream(string segmentName)
        {
            // A segment file that does not exist yields null instead of an exception.
            if (!File.Exists(segmentName))
            {
                return null;
            }
            Stream stream = File.OpenRead(segmentName);
            m_streams.Add(stream);
            return stream;
        }

        public string GetNextSegmentName(string previousSegmentName)
        {
            string extension = Path.GetExtension(previousSegmentName).ToUpperInvariant();
            int number;
            // Digits after "E" count up to 99, then letters follow: ".E05" becomes "E06", ".E99"
            // becomes "EAA", ".EAB" becomes "EAC", and ".EAZ" becomes "EBA", because the middle
            // letter is raised and the last one resets to 'A'. extension[3] is the last letter of
            // a four-character extension such as ".EAB".
            string next = int.TryParse(extension.Substring(2), out number) ? (number < 99 ? "E" + (number + 1).ToString("00") : "EAA")
                : extension[3] < 'Z' ? extension.Substring(1, 2) + (char)(extension[3] + 1) : "E" + (char)(extension[2] + 1) + "A";
            return Path.ChangeExtension(previousSegmentName, next);
        }

        public void Close()
        {
            foreach (Stream stream in m_streams)
            {
                stream.Dispose();
            }
            m_streams.Clear();
        }
    }

    /// <summary>
    /// Prints the media size and the MD5 of the media of an EWF image.
    /// Usage: EwfInfo.exe image.E01
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: EwfInfo.exe image.E01");
                return 2;
            }
            try
            {
                EWFReader reader = new EWFReader(new FolderSegmentStreamProvider(), args[0]);
                using (MD5 md5 = MD5.Create())
                {
                    byte[] buffer = new byte[65536];
                    int n;
                    // Read returns the number of bytes read at position. The loop moves position
                    // on by that count and stops at the first read that returns 0.
                    for (long position = 0; (n = reader.Read(position, buffer, 0, buffer.Length)) > 0; position += n)
                    {
                        md5.TransformBlock(buffer, 0, n, null, 0);
                    }
                    // Finishing with zero bytes completes the hash after all the data has gone
                    // through TransformBlock; md5.Hash is only available after this call.
                    md5.TransformFinalBlock(buffer, 0, 0);
                    Console.WriteLine("Media size: " + reader.MediaSize + " bytes");
                    Console.WriteLine("MD5: " + BitConverter.ToString(md5.Hash).Replace("-", "").ToLowerInvariant());
                }
                reader.Close();
                return 0;
            }
            catch (Exception ex)
            {
                // Any failure, including an image or segment that cannot be opened, prints only
                // the message and gives exit code 1.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
