using Fluffy.Library.FileSources;

namespace Fluffy.Library.DocumentContainer
{
	/// <summary>
	/// A kind of document: tells which files it opens and builds the view model that shows one.
	/// </summary>
	public interface IDocumentContainer
	{
		string Title { get; }

		DocumentViewModelBase GenerateViewModel(IFile file);

		bool IsFileExtensionSupported(IFile file);
	}
}
