// Stand-in for SevenZipSharp's SevenZipExtractor: lists and extracts an archive's entries, handing
// the reading to SharpCompress.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SharpCompress.Archives;

namespace SevenZip
{
	public sealed class SevenZipExtractor : SevenZipBase, IDisposable
	{
		private readonly IArchive _archive;
		private readonly IArchiveEntry[] _entries;
		// An entry with no stored name, as in a gzip, is named after the archive without its last extension.
		private readonly string _unnamedEntryName;

		public event EventHandler<EventArgs> FileExtractionFinished;

		public SevenZipExtractor(string archiveFullName)
		{
			_archive = ArchiveFactory.Open(archiveFullName);
			_entries = _archive.Entries.ToArray();
			_unnamedEntryName = Path.GetFileNameWithoutExtension(archiveFullName);
		}

		/// <summary>
		/// An entry for each of the archive's entries, indexed in archive order.
		/// </summary>
		public IList<ArchiveFileInfo> ArchiveFileData
		{
			get
			{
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
			_entries[index].WriteTo(stream);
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
			_archive.Dispose();
		}
	}
}
