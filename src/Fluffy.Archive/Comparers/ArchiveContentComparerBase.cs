/*
 * Orders archive entries with the root folder entry first, then directories before files, whatever
 * Direction says; within each group the subclass's GetValue key decides via Comparer.Default,
 * negated for descending.
 */
using System.Collections;
using System.ComponentModel;
using Fluffy.Library.Comparers;

namespace Fluffy.Archive.Comparers
{
	abstract class ArchiveContentComparerBase : IComparerWithDirection
	{
		public ListSortDirection Direction { get; set; }

		public int Compare(object x, object y)
		{
			IArchiveEntity xfi = (IArchiveEntity)x;
			IArchiveEntity yfi = (IArchiveEntity)y;

			// Both root checks run before the directory test, and two root entries still yield -1.
			if (xfi is RootFolderArchiveEntityViewModel)
			{
				return -1;
			}
			if (yfi is RootFolderArchiveEntityViewModel)
			{
				return 1;
			}

			if (xfi.IsDirectory && !yfi.IsDirectory)
			{
				return -1;
			}
			if (!xfi.IsDirectory && yfi.IsDirectory)
			{
				return 1;
			}
			int result = System.Collections.Comparer.Default.Compare(GetValue(xfi), GetValue(yfi));
			if (Direction == System.ComponentModel.ListSortDirection.Ascending)
			{
				return result;
			}
			else
			{
				return -result;
			}
		}

		protected abstract object GetValue(IArchiveEntity entity);
	}
}
