using System.Collections;
using System.ComponentModel;

namespace Fluffy.Library.Comparers
{
	/// <summary>
	/// A comparer that a sortable column can turn ascending or descending.
	/// </summary>
	public interface IComparerWithDirection : IComparer
	{
		ListSortDirection Direction { get; set; }
	}
}
