/*
 * Sorts archive entries by file name within the base comparer's grouping.
 */
namespace Fluffy.Archive.Comparers
{
	class ArchiveContentNameComparer : ArchiveContentComparerBase
	{
		protected override object GetValue(IArchiveEntity entity)
		{
			return entity.FileName;
		}
	}
}
