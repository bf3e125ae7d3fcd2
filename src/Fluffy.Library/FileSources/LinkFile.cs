namespace Fluffy.Library.FileSources
{
	/// <summary>
	/// A link, such as a magnet link; its name and path are the link itself.
	/// </summary>
	public class LinkFile : IFile
	{
		private readonly string _link;

		public LinkFile(string link)
		{
			_link = link;
		}

		public string FileName
		{
			get { return _link; }
		}

		public string FilePath
		{
			get { return _link; }
		}
	}
}
