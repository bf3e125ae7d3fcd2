/*
 * Holds one torrent source, either a parsed .torrent file or a magnet link, and downloads it with
 * MonoTorrent. The constructor picks the source from the file type, and the metadata properties
 * read the parsed torrent. For a magnet link they fall back to empty values, except Name. Load
 * blocks its calling thread until the download is complete or Dispose is called, raising
 * ProgressChanged about once a second. Dispose and Load coordinate through _isDisposed and
 * _disposeFinishedEvent, so Dispose returns only after a running Load has stopped and unregistered
 * its manager.
 */
using System;
using Fluffy.Library.FileSources;
using System.IO;
using MonoTorrent;
using MonoTorrent.Common;
using MonoTorrent.Client;
using System.Net;
using System.Threading;
using MonoTorrent.Client.Encryption;
using Fluffy.Library.Utils;

namespace Fluffy.Torrent
{
	internal class TorrentDocumentModel : IDisposable
	{
		#region Fields

		private readonly IFile _file;
		private readonly MonoTorrent.Common.Torrent _torrent;
		private readonly MagnetLink _magnet;
		public event Action<double, int> ProgressChanged;
		private bool _isDisposed;

		/// <summary>
		/// Starts signalled so Dispose does not block when Load has never run; Load resets it on
		/// entry and sets it again in its outer finally block.
		/// </summary>
		private readonly ManualResetEvent _disposeFinishedEvent = new ManualResetEvent(true);

		#endregion

		#region Constructor

		/// <summary>
		/// Exactly one of _torrent and _magnet is set: a LinkFile path is parsed as a magnet link,
		/// and any other file is loaded from disk right here rather than in Load.
		/// </summary>
		public TorrentDocumentModel(IFile file)
		{
			_file = file;
			if (_file is LinkFile)
			{
				_magnet = new MagnetLink(_file.FilePath);
				return;
			}
			_torrent = MonoTorrent.Common.Torrent.Load(_file.FilePath);
		}

		#endregion

		#region Properties

		public TorrentFile[] Files { get { return _torrent != null ? _torrent.Files : new TorrentFile[0]; } }

		public string Name
		{
			get { return _torrent != null ? _torrent.Name : _magnet.Name; }
		}

		public string Comment
		{
			get { return _torrent != null ? _torrent.Comment : string.Empty; }
		}

		public string CreatedBy
		{
			get { return _torrent != null ? _torrent.CreatedBy : string.Empty; }
		}

		public string PublisherUrl
		{
			get { return _torrent != null ? _torrent.PublisherUrl : string.Empty; }
		}

		public string Publisher
		{
			get { return _torrent != null ? _torrent.Publisher : string.Empty; }
		}

		public string TorrentPath
		{
			get { return _torrent != null ? _torrent.TorrentPath : string.Empty; }
		}

		public string CreatedDate
		{
			get { return _torrent != null ? _torrent.CreationDate.ToLongDateString() : string.Empty; }
		}

		public long Size
		{
			get { return _torrent != null ? _torrent.Size : 0; }
		}

		#endregion

		#region Methods

		public void Load(string dir)
		{
			if (_isDisposed)
				throw new InvalidOperationException("This instance is disposed.");
			try
			{
				_disposeFinishedEvent.Reset();
				var engineSettings = new EngineSettings
				                     {
				                     	AllowedEncryption = EncryptionTypes.All,
				                     	PreferEncryption = true,
				                     	SavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Torrents")
				                     };

				using (var engine = new ClientEngine(engineSettings))
				{
					engine.ChangeListenEndpoint(new IPEndPoint(IPAddress.Parse("127.0.0.1"), 6969));
					// A magnet link's manager fetches the torrent's metadata from peers and saves it
					// in dir.
					using (var manager = _torrent != null
						? new TorrentManager(_torrent, dir, new TorrentSettings())
						: new TorrentManager(_magnet, dir, new TorrentSettings(), Path.Combine(dir, string.Format("{0}.torrent", _magnet.Name))))
					{
						engine.Register(manager);
						try
						{
							PiecePicker picker = new StandardPicker();
							picker = new PriorityPicker(picker);
							manager.ChangePicker(picker);
							manager.Start();
							try
							{
								// Polls once a second; the loop also ends when Dispose sets
								// _isDisposed, which is how closing the document stops a running
								// download.
								while (!manager.Complete && !_isDisposed)
								{
									Thread.Sleep(1000);
									if (ProgressChanged != null)
										ProgressChanged(manager.Progress, manager.Monitor.DownloadSpeed);
								}
							}
							finally
							{
								// Stopping completes before Unregister and before the manager and
								// engine are disposed: the wait holds this thread until the
								// manager's state equals Stopped.
								manager.Stop();
								ThreadUtils.SleepWhile(() => !manager.State.Equals(TorrentState.Stopped), 500);
							}
						}
						finally
						{
							engine.Unregister(manager);
						}
					}
				}
			}
			finally
			{
				_disposeFinishedEvent.Set();
			}
		}

		#endregion

		#region Implementation of IDisposable

		public void Dispose()
		{
			_isDisposed = true;
			_disposeFinishedEvent.WaitOne();
		}

		#endregion
	}
}
