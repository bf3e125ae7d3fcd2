namespace Fluffy.Library.FileSources
{
	/// <summary>
	/// A document that has not been saved yet, so it has no path.
	/// </summary>
	public class NewFile : IFile
	{
		public string FileName
		{
			get { return "Untitled"; }
		}

		public string FilePath
		{
			get { return null; }
		}
	}
}
