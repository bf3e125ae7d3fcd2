/*
 * Exposes a torrent model to the document UI: read-only metadata properties, per-file priority
 * commands, and a Torrent menu whose Start item downloads on a background thread. Clipboard and
 * save commands are always disabled. OnStart asks for an output directory, subscribes SetProgress
 * to the model's ProgressChanged and runs Load. SetProgress turns each report into the host's
 * progress value, message and taskbar state. Close disposes the model, which blocks until a
 * running download has stopped.
 */
using Fluffy.Library.DocumentContainer;
using System.Windows.Input;
using System.Collections;
using MonoTorrent.Common;
using System.Linq;
using Fluffy.Library.Mvvm;
using Fluffy.Library.Mvvm.Commands;
using Fluffy.Library.Utils;
using System.Windows.Shell;
using Command = Fluffy.Library.Mvvm.Command;

namespace Fluffy.Torrent
{
	public class TorrentDocumentViewModel : DocumentViewModelBase
	{
		#region Fields

		private readonly TorrentDocumentModel _model;

		#endregion

		#region Constructor

		internal TorrentDocumentViewModel(TorrentDocumentModel model)
		{
			_model = model;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Builds fresh wrappers on every read, but each wraps the model's own TorrentFile, so
		/// priorities set through one set of wrappers are seen by the next.
		/// </summary>
		public TorrentFileViewModel[] Files
		{
			get { return _model.Files.Select(x => new TorrentFileViewModel(x)).ToArray(); }
		}

		public string Name { get { return _model.Name; } }

		public string Comment { get { return _model.Comment; } }

		public string CreatedBy { get { return _model.CreatedBy; } }

		public string PublisherUrl { get { return _model.PublisherUrl; } }

		public string Publisher { get { return _model.Publisher; } }

		public string TorrentPath { get { return _model.TorrentPath; } }

		public string CreatedDate { get { return _model.CreatedDate; } }

		public string Size { get { return TitleUtils.GetTitleForSize(_model.Size); } }

		#endregion

		#region IBindingObject

		public override ICommand CutCommand
		{
			get { return new DisabledCommand(); }
		}

		public override ICommand CopyCommand
		{
			get { return new DisabledCommand(); }
		}

		public override ICommand PasteCommand
		{
			get { return new DisabledCommand(); }
		}

		public override ICommand SaveCommand
		{
			get { return new DisabledCommand(); }
		}

		public override ICommand SaveAsCommand
		{
			get { return new DisabledCommand(); }
		}

		#endregion

		#region ICommandBindingObject

		public override CommandsContainer Menu1
		{
			get
			{
				return new CommandsContainer("Torrent")
				       {
				       	Children = { new CommandItem("Start", StartCommand) }
				       };
			}
		}

		public override CommandsContainer Menu2
		{
			get { return new CommandsContainer(null); }
		}

		public override CommandsContainer Menu3
		{
			get { return new CommandsContainer(null); }
		}

		public override void Close()
		{
			_model.Dispose();
		}

		#endregion

		#region Commands

		/// <summary>
		/// Each command getter from here on builds a new command object on every read.
		/// </summary>
		public ICommand StartCommand
		{
			get { return new Command(OnStart); }
		}

		public ICommand SetNormalPriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.Normal)); }
		}

		public ICommand SetDoNotDownloadPriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.DoNotDownload)); }
		}

		public ICommand SetHighPriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.High)); }
		}

		public ICommand SetHighestPriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.Highest)); }
		}

		public ICommand SetImmediatePriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.Immediate)); }
		}

		public ICommand SetLowPriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.Low)); }
		}

		public ICommand SetLowestPriorityCommand
		{
			get { return new Command<IList>(list => SetPriority(list, Priority.Lowest)); }
		}

		/// <summary>
		/// Expects the view's selected items; a null list does nothing, and each item must be a
		/// TorrentFileViewModel or the cast throws InvalidCastException.
		/// </summary>
		private static void SetPriority(IList list, Priority priority)
		{
			if (list == null) return;
			for (var i = 0; i < list.Count; i++)
			{
				var file = (TorrentFileViewModel)list[i];
				file.Priority = priority;
			}
		}

		private void OnStart()
		{
			var dir = PathUtils.SelectDirectory("Select outpt directory.");
			if (string.IsNullOrEmpty(dir)) return;
			// Load blocks until the download ends, so it runs off the UI thread. Subscribing
			// before Load and unsubscribing in finally keeps SetProgress attached only for this
			// run, and the taskbar state returns to None even if Load throws.
			ThreadUtils.StartThread(() =>
			                        {
			                        	try
			                        	{
			                        		// Shows zero progress before the first report, which
			                        		// arrives only after Load's first one-second sleep.
			                        		SetProgress(0, 0);
			                        		_model.ProgressChanged += SetProgress;
			                        		_model.Load(dir);
			                        	}
			                        	finally
			                        	{
			                        		_model.ProgressChanged -= SetProgress;
			                        		ProgressState = TaskbarItemProgressState.None;
			                        	}
			                        });
		}

		private void SetProgress(double progress, int speed)
		{
			// The model's value is divided down to the fraction ProgressValue takes: a report of
			// 45 becomes 0.45.
			ProgressValue = progress/100;
			ProgressMessage = string.Format("Loading... {0}/S", TitleUtils.GetTitleForSize(speed));
			ProgressState = TaskbarItemProgressState.Normal;
		}

		#endregion
	}
}
