// Stand-in for SevenZipSharp's SevenZipExtractor: lists and extracts an archive's entries, handing
// the reading to SharpCompress.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SharpCompress.Archives;
using SharpCompress.Compressors;
using SharpCompress.Compressors.BZip2;

namespace SevenZip
{
	public sealed class SevenZipExtractor : SevenZipBase, IDisposable
	{
		private readonly IArchive _archive;
		private readonly IArchiveEntry[] _entries;
		// An entry with no stored name, as in a gzip, is named after the archive without its last extension.
		private readonly string _unnamedEntryName;
		// A bzip2 file is one compressed stream, which SharpCompress's archives do not open; it is
		// listed as one unnamed entry, whose size is counted by reading it through when it is listed.
		private readonly string _bzip2FileName;

		public event EventHandler<EventArgs> FileExtractionFinished;

		public SevenZipExtractor(string archiveFullName)
		{
			_unnamedEntryName = Path.GetFileNameWithoutExtension(archiveFullName);
			using (var file = File.OpenRead(archiveFullName))
			{
				if (BZip2Stream.IsBZip2(file))
				{
					_bzip2FileName = archiveFullName;
					return;
				}
			}
			_archive = ArchiveFactory.Open(archiveFullName);
			_entries = _archive.Entries.ToArray();
		}

		/// <summary>
		/// An entry for each of the archive's entries, indexed in archive order.
		/// </summary>
		public IList<ArchiveFileInfo> ArchiveFileData
		{
			get
			{
				if (_bzip2FileName != null)
					return new List<ArchiveFileInfo> { new ArchiveFileInfo { FileName = _unnamedEntryName, Size = (ulong)ExtractBZip2(Stream.Null) } };
				return _entries.Select((x, i) => new ArchiveFileInfo
				{
					Index = i,
					FileName = (x.Key ?? _unnamedEntryName).Replace('/', '\\').TrimEnd('\\'),
					IsDirectory = x.IsDirectory,
					Size = (ulong)x.Size,
					LastWriteTime = x.LastModifiedTime.HasValue ? x.LastModifiedTime.Value : DateTime.MinValue
				}).ToList();
			}
		}

		public void ExtractFile(int index, Stream stream)
		{
			if (_bzip2FileName != null)
				ExtractBZip2(stream);
			else
				_entries[index].WriteTo(stream);
		}

		private long ExtractBZip2(Stream stream)
		{
			long size = 0;
			var buffer = new byte[81920];
			int read;
			using (var file = File.OpenRead(_bzip2FileName))
			using (var bzip2 = new BZip2Stream(file, CompressionMode.Decompress, true))
			{
				while ((read = bzip2.Read(buffer, 0, buffer.Length)) > 0)
				{
					stream.Write(buffer, 0, read);
					size += read;
				}
			}
			return size;
		}

		/// <summary>
		/// Extracts on a background thread and raises FileExtractionFinished when done.
		/// </summary>
		public void BeginExtractFile(int index, Stream stream)
		{
			new Thread(() =>
			{
				ExtractFile(index, stream);
				if (FileExtractionFinished != null)
					FileExtractionFinished(this, EventArgs.Empty);
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			if (_archive != null)
				_archive.Dispose();
		}
	}
}
