using System;
using MonoTorrent.Common;
using System.Windows.Media;
using Fluffy.Library.Utils;
using Fluffy.Library.Mvvm;
using System.IO;

namespace Fluffy.Torrent
{
	/// <summary>
	/// Wraps one TorrentFile. Priority writes go straight to it, so a running download sees them.
	/// </summary>
	public class TorrentFileViewModel : ViewModelBase
	{
		#region Fields

		private readonly TorrentFile _torrent;

		#endregion

		#region Constructor

		public TorrentFileViewModel(TorrentFile torrent)
		{
			_torrent = torrent;
		}

		#endregion

		#region Properties

		public ImageSource Icon
		{
			get { return UiUtils.GetFileIcon(_torrent.FullPath, false); }
		}

		public string Name
		{
			get { return System.IO.Path.GetFileName(_torrent.FullPath); }
		}

		public string Path
		{
			get { return _torrent.FullPath; }
		}

		public long Size
		{
			get { return _torrent.Length; }
		}

		/// <summary>
		/// Equal values are skipped. PriorityTitle is raised too, because its text comes from Priority.
		/// </summary>
		public Priority Priority
		{
			get { return _torrent.Priority; }
			set
			{
				if (_torrent.Priority == value) return;
				_torrent.Priority = value;
				OnPropertyChanged("Priority");
				OnPropertyChanged("PriorityTitle");
			}
		}

		public string PriorityTitle
		{
			// Uses the enum member name, e.g. Priority.DoNotDownload gives "DoNotDownload".
			get { return Enum.GetName(typeof(Priority), _torrent.Priority); }
		}

		public string SizeTitle { get { return TitleUtils.GetTitleForSize(Size); } }

		#endregion
	}
}
