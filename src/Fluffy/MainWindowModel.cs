/*
 * Holds the currently open file and the view model of the document container that shows it. Open
 * and new requests from the lazily created command models both end in OnFileOpening. That method
 * closes the previous view model, builds a new one from the chosen container, then raises
 * FileContainerRecreated followed by FileSourceChanged. The Reopen methods show the same file
 * through a specific container.
 */
using System;
using Fluffy.FileMenuCommands;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;
using Fluffy.Archive;
using Fluffy.FakeDocument;
using Fluffy.Text;
using Fluffy.Torrent;

namespace Fluffy
{
	internal class MainWindowModel
	{
		public event Action FileSourceChanged;
		public event Action FileContainerRecreated;

		private IFile _sourceFile;
		private DocumentViewModelBase _sourceFileContainer;

		/// <summary>
		/// Containers are searched in this order, and the first one that claims the file's
		/// extension wins, so earlier entries take precedence.
		/// </summary>
		private readonly IDocumentContainer[] _documentContainers = new IDocumentContainer[]
		{
			new ArchiveDocument(),
			new TorrentDocument(),
			new TextDocument(),
			new Fluffy.FakeDocument.FakeDocument()
		};

		private readonly Lazy<OpenCommandModel> _openCommand;
		private readonly Lazy<NewCommandModel> _newCommand;

		public MainWindowModel()
		{
			_openCommand = new Lazy<OpenCommandModel>(CreateOpenCommandModel);
			_newCommand = new Lazy<NewCommandModel>(CreateNewCommandModel);
		}

		public IFile SourceFile
		{
			get { return _sourceFile; }
		}

		public DocumentViewModelBase SourceFileContainer
		{
			get { return _sourceFileContainer; }
		}

		public OpenCommandModel OpenCommand
		{
			get { return _openCommand.Value; }
		}

		public NewCommandModel NewCommand
		{
			get { return _newCommand.Value; }
		}

		private OpenCommandModel CreateOpenCommandModel()
		{
			var result = new OpenCommandModel();
			result.OpenFileAction += OnFileOpening;
			return result;
		}

		private NewCommandModel CreateNewCommandModel()
		{
			var result = new NewCommandModel();
			result.NewFileAction += OnFileOpening;
			return result;
		}

		private void OnFileOpening(IFile target)
		{
			// Open requests carry no container, so one is picked from the file's extension.
			OnFileOpening(target, GetSupportedContainer(target));
		}

		private void OnFileOpening(IFile target, IDocumentContainer container)
		{
			_sourceFile = target;

			// The old view model is closed before its replacement is built. On the first open
			// there is none to close.
			if (_sourceFileContainer != null)
				_sourceFileContainer.Close();

			_sourceFileContainer = container.GenerateViewModel(target);

			if (FileContainerRecreated != null)
				FileContainerRecreated();

			if (FileSourceChanged != null)
				FileSourceChanged();
		}

		private IDocumentContainer GetSupportedContainer(IFile target)
		{
			for (int i = 0; i < _documentContainers.Length; i++)
			{
				var container = _documentContainers[i];
				if (container.IsFileExtensionSupported(target))
					return container;
			}

			// When no container claims the file, a new FakeDocument is used.
			return new FakeDocument.FakeDocument();
		}

		public void ReopenAsArchive()
		{
			// Returns early if the current view model is already of this kind, so reopening never
			// rebuilds the same view.
			if (_sourceFileContainer is ArchiveDocumentViewModel)
				return;
			OnFileOpening(_sourceFile, new ArchiveDocument());
		}

		public void ReopenAsTorrent()
		{
			if (_sourceFileContainer is TorrentDocumentViewModel)
				return;
			OnFileOpening(_sourceFile, new TorrentDocument());
		}

		public void ReopenAsText()
		{
			if (_sourceFileContainer is TextDocumentViewModel)
				return;
			OnFileOpening(_sourceFile, new TextDocument());
		}
	}
}
