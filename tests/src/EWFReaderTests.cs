/*
 * Builds an EWF image by piping 3 MB of seeded pseudo-random bytes, with a zeroed stretch in the
 * middle, into the external acquisition tool with 1 MB segments. The tests then check that
 * EWFReader reads back exactly those bytes across segment boundaries, refuses to open from a
 * non-first segment name, and refuses a set with a truncated segment. xUnit constructs the class
 * anew for each test, so every test gets its own fresh image. That is why the truncation test can
 * cut .E02 without touching the others.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using EwfInfo;
using QUABEVIK.Libewfcs;
using Xunit;

namespace RalviLor.Tests
{
    /// <summary>
    /// EWF images that ewfacquirestream (ewf-tools) makes from known bytes, 3 MB in 1 MB segments.
    /// </summary>
    public class EWFReaderTests
    {
        /// <summary>
        /// 3 * 1024 * 1024 = 3,145,728 bytes, which is three segments at the 1,048,576-byte size
        /// passed with -S.
        /// </summary>
        private readonly byte[] m_Media = new byte[3 * 1024 * 1024];
        private readonly string m_strImage;

        public EWFReaderTests()
        {
            // Seed 7 makes the content the same on every run.
            new Random(7).NextBytes(m_Media);
            // Bytes 1,000,000 to 1,999,999 are cleared, so the zero run straddles the first
            // segment boundary at 1,048,576.
            Array.Clear(m_Media, 1000000, 1000000);
            m_strImage = Path.Combine(TestData.NewFolder(), "image");
            // -t gives the base name, and the tests expect .E01 to .E03 beside it; stdin and
            // stdout are redirected so the media can be fed in directly.
            Process acquire = Process.Start(new ProcessStartInfo("ewfacquirestream", "-q -c fast -S 1048576 -t \"" + m_strImage + "\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
            acquire.StandardInput.BaseStream.Write(m_Media, 0, m_Media.Length);
            // Closing stdin marks the end of the media; draining stdout before WaitForExit keeps
            // the child from blocking on a full output pipe.
            acquire.StandardInput.Close();
            acquire.StandardOutput.ReadToEnd();
            acquire.WaitForExit();
        }

        [Fact]
        public void ReadsTheMediaAcrossSegments()
        {
            Assert.True(File.Exists(m_strImage + ".E03"));
            EWFReader reader = new EWFReader(new FolderSegmentStreamProvider(), m_strImage + ".E01");
            byte[] media = new byte[reader.MediaSize];
            int read = 0, n;
            while ((n = reader.Read(read, media, read, 100000)) > 0) read += n;
            reader.Close();

            Assert.Equal(m_Media.Length, reader.MediaSize);
            Assert.Equal(MD5.Create().ComputeHash(m_Media), MD5.Create().ComputeHash(media));
        }

        [Fact]
        public void RefusesAnInvalidFirstSegmentName()
        {
            // The second segment given as the first name must raise ArgumentException.
            Assert.Throws<ArgumentException>(() => new EWFReader(new FolderSegmentStreamProvider(), m_strImage + ".E02"));
        }

        [Fact]
        public void RefusesATruncatedSegment()
        {
            byte[] second = File.ReadAllBytes(m_strImage + ".E02");
            // Only the first half of .E02 is kept, so opening from .E01 is expected to fail while
            // the segments are read.
            File.WriteAllBytes(m_strImage + ".E02", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(second, second.Length / 2)));

            Assert.Throws<InvalidDataException>(() => new EWFReader(new FolderSegmentStreamProvider(), m_strImage + ".E01"));
        }
    }
}
