/*
 * Wraps one TorrentFile for display in a file list, deriving name, icon and size text from its
 * full path and length, and writing priority changes straight to the wrapped file.
 */
using System;
using MonoTorrent.Common;
using System.Windows.Media;
using Fluffy.Library.Utils;
using Fluffy.Library.Mvvm;
using System.IO;

namespace Fluffy.Torrent
{
	public class TorrentFileViewModel : ViewModelBase
	{
		#region Fields

		private readonly TorrentFile _file;

		#endregion

		#region Constructor

		public TorrentFileViewModel(TorrentFile file)
		{
			_file = file;
		}

		#endregion

		#region Properties

		public ImageSource Icon
		{
			// Looked up again on every read; nothing is cached.
			get { return UiUtils.GetFileIcon(_file.FullPath, false); }
		}

		public string Name
		{
			get { return System.IO.Path.GetFileName(_file.FullPath); }
		}

		public string Path
		{
			get { return _file.FullPath; }
		}

		public long Size
		{
			get { return _file.Length; }
		}

		/// <summary>
		/// Equal values are skipped. PriorityTitle is raised too, because its text comes from Priority.
		/// </summary>
		public Priority Priority
		{
			get { return _file.Priority; }
			set
			{
				if (_file.Priority == value) return;
				_file.Priority = value;
				OnPropertyChanged("Priority");
				OnPropertyChanged("PriorityTitle");
			}
		}

		public string PriorityTitle
		{
			// Shows the enum member name, such as "DoNotDownload"; a value with no named member
			// gives null.
			get { return Enum.GetName(typeof(Priority), _file.Priority); }
		}

		public string SizeTitle { get { return TitleUtils.GetTitleForSize(Size); } }

		#endregion
	}
}
