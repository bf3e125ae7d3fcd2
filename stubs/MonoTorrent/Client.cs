// Stand-in for MonoTorrent's client engine. It opens no socket and contacts no peer, so nothing is
// downloaded and DownloadSpeed stays 0. What it does for real: Start checks the data already in
// the save folder against the torrent's SHA-1 piece hashes, which gives Progress and Complete.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using MonoTorrent.Client.Encryption;
using MonoTorrent.Common;

namespace MonoTorrent.Client.Encryption
{
	[Flags]
	public enum EncryptionTypes
	{
		All = 7
	}
}

namespace MonoTorrent.Client
{
	public class EngineSettings
	{
		public EncryptionTypes AllowedEncryption { get; set; }
		public bool PreferEncryption { get; set; }
		public string SavePath { get; set; }
	}

	public class TorrentSettings
	{
	}

	public abstract class PiecePicker
	{
	}

	public class StandardPicker : PiecePicker
	{
	}

	/// <summary>
	/// With no peers there are no pieces to pick, so the pickers hold nothing.
	/// </summary>
	public class PriorityPicker : PiecePicker
	{
		public PriorityPicker(PiecePicker picker)
		{
		}
	}

	public class ClientEngine : IDisposable
	{
		public ClientEngine(EngineSettings settings)
		{
		}

		/// <summary>
		/// The stand-in does not listen.
		/// </summary>
		public void ChangeListenEndpoint(IPEndPoint endpoint)
		{
		}

		public void Register(TorrentManager manager)
		{
		}

		public void Unregister(TorrentManager manager)
		{
		}

		public void Dispose()
		{
		}
	}

	public class ConnectionMonitor
	{
		public int DownloadSpeed
		{
			get { return 0; }
		}
	}

	public class TorrentManager : IDisposable
	{
		private readonly Torrent _torrent;
		private readonly string _savePath;
		private readonly ConnectionMonitor _monitor = new ConnectionMonitor();
		private TorrentState _state = TorrentState.Stopped;
		private int _matchingPieces;

		public TorrentManager(Torrent torrent, string savePath, TorrentSettings settings)
		{
			_torrent = torrent;
			_savePath = savePath;
		}

		/// <summary>
		/// A magnet link's metadata comes only from peers, so with none this manager never gets its
		/// torrent: Progress stays 0 and it never completes.
		/// </summary>
		public TorrentManager(MagnetLink magnetLink, string savePath, TorrentSettings settings, string torrentSave)
		{
			_savePath = savePath;
		}

		public ConnectionMonitor Monitor
		{
			get { return _monitor; }
		}

		public TorrentState State
		{
			get { return _state; }
		}

		/// <summary>
		/// The percentage of pieces whose data in the save folder matches their hash.
		/// </summary>
		public double Progress
		{
			get
			{
				if (_torrent == null)
					return 0;
				return _torrent.PieceHashes.Length == 0 ? 100 : 100.0 * _matchingPieces / _torrent.PieceHashes.Length;
			}
		}

		public bool Complete
		{
			get { return _torrent != null && _matchingPieces == _torrent.PieceHashes.Length; }
		}

		public void ChangePicker(PiecePicker picker)
		{
		}

		public void Start()
		{
			_state = TorrentState.Downloading;
			if (_torrent != null)
				_matchingPieces = Enumerable.Range(0, _torrent.PieceHashes.Length).Count(CheckPiece);
		}

		public void Stop()
		{
			_state = TorrentState.Stopped;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Reads the piece from the files it spans, in torrent order, and compares its SHA-1 hash.
		/// A missing file, or one of another length, fails every piece it is part of.
		/// </summary>
		private bool CheckPiece(int piece)
		{
			long start = piece * _torrent.PieceLength;
			var buffer = new byte[Math.Min(_torrent.PieceLength, _torrent.Size - start)];
			int filled = 0;
			long fileStart = 0;
			foreach (var file in _torrent.Files)
			{
				long fileEnd = fileStart + file.Length;
				if (filled < buffer.Length && fileEnd > start + filled)
				{
					var path = Path.Combine(_savePath, file.FullPath);
					if (!File.Exists(path) || new FileInfo(path).Length != file.Length)
						return false;

					using (var stream = File.OpenRead(path))
					{
						stream.Position = start + filled - fileStart;
						int count = (int)Math.Min(buffer.Length - filled, fileEnd - start - filled);
						while (count > 0)
						{
							int read = stream.Read(buffer, filled, count);
							filled += read;
							count -= read;
						}
					}
				}
				fileStart = fileEnd;
			}

			using (var sha1 = SHA1.Create())
				return sha1.ComputeHash(buffer).SequenceEqual(_torrent.PieceHashes[piece]);
		}
	}
}
