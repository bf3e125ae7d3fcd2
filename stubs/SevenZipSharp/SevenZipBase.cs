// Stand-in for SevenZipSharp's SevenZipBase: no native 7-Zip library is loaded, so the path is
// only recorded; SevenZipExtractor reads archives through SharpCompress.
namespace SevenZip
{
	public abstract class SevenZipBase
	{
		private static string _libraryPath;

		public static void SetLibraryPath(string libraryPath)
		{
			_libraryPath = libraryPath;
		}
	}
}
