using System.IO;

namespace Fluffy.Library.FileSources
{
	/// <summary>
	/// FilePath and FileName stay null until Load sets the path.
	/// </summary>
	public class LocalFile : IFile
	{
		private string _filePath;

		public string FileName
		{
			get { return Path.GetFileName(_filePath); }
		}

		public string FilePath
		{
			get { return _filePath; }
		}

		public void Load(string path)
		{
			_filePath = path;
		}
	}
}
