namespace Fluffy.Library.FileSources
{
	/// <summary>
	/// Where a document comes from: a file on disk, a link, or a new document.
	/// </summary>
	public interface IFile
	{
		string FileName { get; }
		string FilePath { get; }
	}
}
