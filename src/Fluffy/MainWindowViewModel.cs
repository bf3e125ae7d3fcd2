using System.Windows;
using System.Windows.Input;
using Fluffy.FileMenuCommands;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.Mvvm;
using Fluffy.Viewes;

namespace Fluffy
{
	/// <summary>
	/// The main window's view model: the open document, the window's title and the commands of
	/// its menus.
	/// </summary>
	internal class MainWindowViewModel : ViewModelBase
	{
		private readonly MainWindowModel _model = new MainWindowModel();
		private readonly NewCommandViewModel _newCommandViewModel;
		private readonly OpenCommandViewModel _openCommandViewModel;

		public MainWindowViewModel()
		{
			// Reading NewCommand and OpenCommand here creates both lazy models as soon as this
			// view model exists.
			_newCommandViewModel = new NewCommandViewModel(_model.NewCommand);
			_openCommandViewModel = new OpenCommandViewModel(_model.OpenCommand);
			// The model raises FileContainerRecreated first, so the document view refreshes before
			// the title.
			_model.FileContainerRecreated += () => OnPropertyChanged("SourceFileContainer");
			_model.FileSourceChanged += () => OnPropertyChanged("Title");
		}

		public string Title
		{
			// For example "notes.txt - Fluffy", and plain "Fluffy" before any file is opened.
			get { return _model.SourceFile != null ? string.Format("{0} - Fluffy", _model.SourceFile.FileName) : "Fluffy"; }
		}

		public DocumentViewModelBase SourceFileContainer
		{
			get { return _model.SourceFileContainer; }
		}

		public NewCommandViewModel NewCommandViewModel
		{
			get { return _newCommandViewModel; }
		}

		public OpenCommandViewModel OpenCommandViewModel
		{
			get { return _openCommandViewModel; }
		}

		public ICommand ReopenAsArchiveCommand
		{
			get { return new Command(_model.ReopenAsArchive); }
		}

		public ICommand ReopenAsTorrentCommand
		{
			get { return new Command(_model.ReopenAsTorrent); }
		}

		public ICommand ReopenAsTextCommand
		{
			get { return new Command(_model.ReopenAsText); }
		}

		public ICommand AboutCommand
		{
			get { return new Command(OnAbout); }
		}

		private static void OnAbout()
		{
			// ShowDialog blocks until the About window closes.
			new AboutView { Owner = Application.Current.MainWindow }.ShowDialog();
		}
	}
}
