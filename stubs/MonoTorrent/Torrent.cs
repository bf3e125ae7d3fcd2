// Stand-in for MonoTorrent's Torrent: the metainfo of a .torrent file, read for real, with its
// files and the piece hashes that TorrentManager checks downloaded data against.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MonoTorrent.Common
{
	public class Torrent
	{
		private readonly Dictionary<string, object> _metainfo;
		private readonly Dictionary<string, object> _info;
		private readonly string _torrentPath;
		private readonly TorrentFile[] _files;
		private readonly byte[][] _pieceHashes;

		private Torrent(string path, Dictionary<string, object> metainfo)
		{
			_torrentPath = path;
			_metainfo = metainfo;
			_info = (Dictionary<string, object>)metainfo["info"];

			var pieces = (byte[])_info["pieces"];
			_pieceHashes = new byte[pieces.Length / 20][];
			for (int i = 0; i < _pieceHashes.Length; i++)
			{
				_pieceHashes[i] = new byte[20];
				Array.Copy(pieces, i * 20, _pieceHashes[i], 0, 20);
			}

			// A single-file torrent has a length; a multi-file one lists its files under the name.
			object files;
			if (_info.TryGetValue("files", out files))
			{
				_files = ((List<object>)files).Cast<Dictionary<string, object>>()
					.Select(x => new TorrentFile(
						Path.Combine(new[] { Name }.Concat(((List<object>)x["path"]).Select(p => Encoding.UTF8.GetString((byte[])p))).ToArray()),
						(long)x["length"]))
					.ToArray();
			}
			else
			{
				_files = new[] { new TorrentFile(Name, (long)_info["length"]) };
			}
		}

		public static Torrent Load(string path)
		{
			return new Torrent(path, (Dictionary<string, object>)BEncode.Decode(File.ReadAllBytes(path)));
		}

		public string Name
		{
			get { return GetText(_info, "name"); }
		}

		public string Comment
		{
			get { return GetText(_metainfo, "comment"); }
		}

		public string CreatedBy
		{
			get { return GetText(_metainfo, "created by"); }
		}

		public string Publisher
		{
			get { return GetText(_metainfo, "publisher"); }
		}

		public string PublisherUrl
		{
			get { return GetText(_metainfo, "publisher-url"); }
		}

		/// <summary>
		/// "creation date" counts seconds since 1970 (UTC).
		/// </summary>
		public DateTime CreationDate
		{
			get
			{
				object seconds;
				var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				return _metainfo.TryGetValue("creation date", out seconds) ? start.AddSeconds((long)seconds) : start;
			}
		}

		public string TorrentPath
		{
			get { return _torrentPath; }
		}

		public long Size
		{
			get { return _files.Sum(x => x.Length); }
		}

		public TorrentFile[] Files
		{
			get { return _files; }
		}

		internal long PieceLength
		{
			get { return (long)_info["piece length"]; }
		}

		internal byte[][] PieceHashes
		{
			get { return _pieceHashes; }
		}

		private static string GetText(Dictionary<string, object> dictionary, string key)
		{
			object value;
			return dictionary.TryGetValue(key, out value) ? Encoding.UTF8.GetString((byte[])value) : string.Empty;
		}
	}

	public class TorrentFile
	{
		private readonly string _fullPath;
		private readonly long _length;
		private Priority _priority = Priority.Normal;

		internal TorrentFile(string fullPath, long length)
		{
			_fullPath = fullPath;
			_length = length;
		}

		public string FullPath
		{
			get { return _fullPath; }
		}

		public long Length
		{
			get { return _length; }
		}

		public Priority Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}
	}

	public enum Priority
	{
		DoNotDownload,
		Lowest,
		Low,
		Normal,
		High,
		Highest,
		Immediate
	}

	public enum TorrentState
	{
		Stopped,
		Downloading
	}
}
