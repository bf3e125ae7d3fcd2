/*
 * Sorts archive entries by size within the base comparer's grouping.
 */
namespace Fluffy.Archive.Comparers
{
	class ArchiveContentSizeComparer : ArchiveContentComparerBase
	{
		protected override object GetValue(IArchiveEntity entity)
		{
			return entity.Size;
		}
	}
}
