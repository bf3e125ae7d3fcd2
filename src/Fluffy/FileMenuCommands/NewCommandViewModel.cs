/*
 * Lists the document kinds a new file can be created as. Selecting one clears every selection flag
 * and asks the model to create a new file in that container.
 */
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.Mvvm;
using Fluffy.Text;

namespace Fluffy.FileMenuCommands
{
	public class NewCommandViewModel : ViewModelBase
	{
		private readonly NewCommandModel _model;
		/// <summary>
		/// Each entry is one selectable document kind, and the constructor subscribes to its
		/// Selected event.
		/// </summary>
		private readonly DocumentContainerViewModel[] _documents = new[]
		{
			new DocumentContainerViewModel(new TextDocument()),
		};

		internal NewCommandViewModel(NewCommandModel model)
		{
			_model = model;
			for (int i = 0; i < _documents.Length; i++)
			{
				var document = _documents[i];
				document.Selected += OnDocumentSelected;
			}
		}

		private void OnDocumentSelected(IDocumentContainer target)
		{
			// Clearing IsSelected lets the same entry be chosen again, because the setter raises
			// Selected only on a change to true.
			for (int i = 0; i < _documents.Length; i++)
			{
				var document = _documents[i];
				document.IsSelected = false;
			}
			_model.CreateNew(target);
		}

		public DocumentContainerViewModel[] Documents
		{
			get { return _documents; }
		}
	}

	public class DocumentContainerViewModel : ViewModelBase
	{
		private readonly IDocumentContainer _document;
		private bool _isSelected;

		public event System.Action<IDocumentContainer> Selected;

		public DocumentContainerViewModel(IDocumentContainer document)
		{
			_document = document;
		}

		public string Title
		{
			get { return _document.Title; }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected == value)
					return;

				_isSelected = value;
				OnPropertyChanged("IsSelected");

				// Only a change to true fires Selected. Setting false, or setting the same value
				// again, raises no Selected event.
				if (_isSelected && Selected != null)
					Selected(_document);
			}
		}
	}
}
