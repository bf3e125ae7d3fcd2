// Stand-in for SevenZipSharp's ArchiveFileInfo: one archive entry, with '\' between folders in
// FileName, as 7-Zip gives it.
using System;

namespace SevenZip
{
	public struct ArchiveFileInfo
	{
		public int Index { get; set; }
		public string FileName { get; set; }
		public bool IsDirectory { get; set; }
		public ulong Size { get; set; }
		public DateTime LastWriteTime { get; set; }
	}
}
