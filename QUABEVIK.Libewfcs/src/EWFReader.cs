namespace QUABEVIK.Libewfcs
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using ICSharpCode.SharpZipLib.Zip.Compression;

	/// <summary>
	/// Reads the media of an EWF (.E01) image, segment by segment through an
	/// IEWFSegmentStreamProvider: the geometry from the volume or disk section, the chunk offsets
	/// from the table (or table2) sections, the chunks from the sectors sections. Compressed chunks
	/// are inflated.
	/// </summary>
	public class EWFReader
	{
		private static readonly byte[] Signature = { 0x45, 0x56, 0x46, 0x09, 0x0d, 0x0a, 0xff, 0x00 };
		private const int FileHeaderSize = 13;
		private const int SectionDescriptorSize = 76;

		/// <summary>
		/// Where one chunk is: its segment stream, offset, stored size and whether it is compressed.
		/// </summary>
		private struct Chunk
		{
			internal Stream Segment;
			internal long Offset;
			internal long Size;
			internal bool Compressed;
		}

		private IEWFSegmentStreamProvider m_provider;
		private List<Chunk> m_chunks = new List<Chunk>();
		private int m_chunkSize;
		private long m_cachedIndex = -1;
		private byte[] m_cachedChunk;

		/// <summary>
		/// Opens every segment, from p_firstSegmentName to the one with the done section, and reads
		/// where each chunk is. An invalid name, a missing segment or a broken one throws.
		/// </summary>
		public EWFReader(IEWFSegmentStreamProvider p_provider, string p_firstSegmentName)
		{
			m_provider = p_provider;
			if (!p_provider.IsValidFirstSegmentName(p_firstSegmentName))
			{
				throw new ArgumentException("Not the name of a first EWF segment: " + p_firstSegmentName);
			}
			string segmentName = p_firstSegmentName;
			while (segmentName != null)
			{
				Stream segment = p_provider.GetStream(segmentName);
				if (segment == null)
				{
					throw new IOException("Cannot open the EWF segment " + segmentName);
				}
				bool done = ReadSegment(segment, segmentName);
				segmentName = done ? null : p_provider.GetNextSegmentName(segmentName);
			}
			if (m_chunkSize == 0)
			{
				throw new InvalidDataException("The EWF image has no volume or disk section.");
			}
		}

		/// <summary>
		/// Bytes of media in the image.
		/// </summary>
		public long MediaSize { get; private set; }

		/// <summary>
		/// Reads the sections of one segment; true when it ends the image (done section).
		/// </summary>
		private bool ReadSegment(Stream p_segment, string p_name)
		{
			byte[] header = ReadAt(p_segment, 0, FileHeaderSize, p_name);
			for (int i = 0; i < Signature.Length; i++)
			{
				if (header[i] != Signature[i])
				{
					throw new InvalidDataException(p_name + " is no EWF segment.");
				}
			}
			long offset = FileHeaderSize;
			long sectorsEnd = 0;
			bool tableRead = false;
			while (true)
			{
				byte[] descriptor = ReadAt(p_segment, offset, SectionDescriptorSize, p_name);
				long next = BitConverter.ToInt64(descriptor, 16);
				long size = BitConverter.ToInt64(descriptor, 24);
				switch (TypeOf(Encoding.ASCII.GetString(descriptor, 0, 16).TrimEnd('\0')))
				{
					case SectionTypeValue.Volume:
					case SectionTypeValue.Disk:
						byte[] volume = ReadAt(p_segment, offset + SectionDescriptorSize, 24, p_name);
						m_chunkSize = BitConverter.ToInt32(volume, 8) * BitConverter.ToInt32(volume, 12);
						MediaSize = BitConverter.ToInt64(volume, 16) * BitConverter.ToInt32(volume, 12);
						break;
					case SectionTypeValue.Sectors:
						sectorsEnd = offset + size;
						break;
					case SectionTypeValue.Table:
					case SectionTypeValue.Table2:
						if (!tableRead)
						{
							ReadTable(p_segment, offset + SectionDescriptorSize, sectorsEnd, p_name);
							tableRead = true;
						}
						break;
					case SectionTypeValue.Next:
						return false;
					case SectionTypeValue.Done:
						return true;
				}
				if (next <= offset)
				{
					throw new InvalidDataException(p_name + " ends without a next or done section.");
				}
				offset = next;
			}
		}

		/// <summary>
		/// The table's entries: offsets from its base, the top bit marking a compressed chunk. A
		/// chunk ends where the next begins; the last where the sectors section ends.
		/// </summary>
		private void ReadTable(Stream p_segment, long p_offset, long p_sectorsEnd, string p_name)
		{
			byte[] header = ReadAt(p_segment, p_offset, 24, p_name);
			int count = BitConverter.ToInt32(header, 0);
			long baseOffset = BitConverter.ToInt64(header, 8);
			byte[] entries = ReadAt(p_segment, p_offset + 24, count * 4, p_name);
			for (int i = 0; i < count; i++)
			{
				uint entry = BitConverter.ToUInt32(entries, i * 4);
				long start = baseOffset + (entry & 0x7fffffff);
				long end = i + 1 < count ? baseOffset + (BitConverter.ToUInt32(entries, (i + 1) * 4) & 0x7fffffff) : p_sectorsEnd;
				if (end <= start || end > p_segment.Length)
				{
					throw new InvalidDataException(p_name + " has a broken table.");
				}
				m_chunks.Add(new Chunk { Segment = p_segment, Offset = start, Size = end - start, Compressed = (entry & 0x80000000) != 0 });
			}
		}

		private static SectionTypeValue TypeOf(string p_type)
		{
			SectionTypeValue value;
			return Enum.TryParse(p_type, true, out value) ? value : SectionTypeValue.NotValid;
		}

		private static byte[] ReadAt(Stream p_stream, long p_offset, int p_count, string p_name)
		{
			byte[] buffer = new byte[p_count];
			p_stream.Position = p_offset;
			int read = 0, n;
			while (read < p_count && (n = p_stream.Read(buffer, read, p_count - read)) > 0)
			{
				read += n;
			}
			if (read < p_count)
			{
				throw new InvalidDataException(p_name + " is truncated.");
			}
			return buffer;
		}

		/// <summary>
		/// Copies up to p_count media bytes from p_position into p_buffer; returns how many (0 at
		/// the end of the media).
		/// </summary>
		public int Read(long p_position, byte[] p_buffer, int p_index, int p_count)
		{
			int copied = 0;
			while (copied < p_count && p_position + copied < MediaSize)
			{
				long position = p_position + copied;
				byte[] chunk = GetChunk(position / m_chunkSize);
				int inChunk = (int)(position % m_chunkSize);
				int n = (int)Math.Min(Math.Min(p_count - copied, chunk.Length - inChunk), MediaSize - position);
				if (n <= 0)
				{
					throw new InvalidDataException("Chunk " + position / m_chunkSize + " is short.");
				}
				Array.Copy(chunk, inChunk, p_buffer, p_index + copied, n);
				copied += n;
			}
			return copied;
		}

		private byte[] GetChunk(long p_index)
		{
			if (p_index != m_cachedIndex)
			{
				if (p_index >= m_chunks.Count)
				{
					throw new InvalidDataException("The EWF image has no chunk " + p_index + ".");
				}
				Chunk chunk = m_chunks[(int)p_index];
				byte[] stored = ReadAt(chunk.Segment, chunk.Offset, (int)chunk.Size, "chunk " + p_index);
				if (chunk.Compressed)
				{
					Inflater inflater = new Inflater();
					inflater.SetInput(stored);
					byte[] data = new byte[m_chunkSize];
					int length = 0;
					while (length < m_chunkSize && !inflater.IsFinished)
					{
						int n = inflater.Inflate(data, length, m_chunkSize - length);
						if (n == 0 && (inflater.IsNeedingInput || inflater.IsNeedingDictionary)) break;
						length += n;
					}
					Array.Resize(ref data, length);
					m_cachedChunk = data;
				}
				else
				{
					// A stored chunk ends with its 4-byte Adler-32 checksum.
					m_cachedChunk = new byte[Math.Max(0, stored.Length - 4)];
					Array.Copy(stored, m_cachedChunk, m_cachedChunk.Length);
				}
				m_cachedIndex = p_index;
			}
			return m_cachedChunk;
		}

		public void Close()
		{
			m_provider.Close();
		}
	}
}
