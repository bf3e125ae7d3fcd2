// Stand-in for SevenZipSharp's SevenZipBase: no native 7-Zip library is loaded, so the path is
// not used; SevenZipExtractor reads archives through SharpCompress.
namespace SevenZip
{
	public abstract class SevenZipBase
	{
		public static void SetLibraryPath(string libraryPath)
		{
		}
	}
}
