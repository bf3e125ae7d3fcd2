/*
 * Sorts archive entries by last write time within the base comparer's grouping.
 */
namespace Fluffy.Archive.Comparers
{
	class ArchiveContentDateComparer : ArchiveContentComparerBase
	{
		protected override object GetValue(IArchiveEntity entity)
		{
			return entity.LastWriteTime;
		}
	}
}
