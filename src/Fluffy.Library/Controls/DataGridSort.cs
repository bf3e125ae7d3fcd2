using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Fluffy.Library.Comparers;

namespace Fluffy.Library.Controls
{
	/// <summary>
	/// Sorts a DataGrid column with a comparer: set Comparer on the column and IsEnabled on the
	/// grid. A click on the header then turns the comparer's Direction and makes it the CustomSort
	/// of the grid's ListCollectionView in place of the grid's own sort.
	/// </summary>
	public static class DataGridSort
	{
		public static readonly DependencyProperty ComparerProperty =
			DependencyProperty.RegisterAttached("Comparer", typeof(IComparerWithDirection), typeof(DataGridSort));

		public static readonly DependencyProperty IsEnabledProperty =
			DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(DataGridSort), new PropertyMetadata(false, OnIsEnabledChanged));

		public static IComparerWithDirection GetComparer(DependencyObject column)
		{
			return (IComparerWithDirection)column.GetValue(ComparerProperty);
		}

		public static void SetComparer(DependencyObject column, IComparerWithDirection value)
		{
			column.SetValue(ComparerProperty, value);
		}

		public static bool GetIsEnabled(DependencyObject grid)
		{
			return (bool)grid.GetValue(IsEnabledProperty);
		}

		public static void SetIsEnabled(DependencyObject grid, bool value)
		{
			grid.SetValue(IsEnabledProperty, value);
		}

		private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var grid = (DataGrid)d;
			grid.Sorting -= OnSorting;
			if ((bool)e.NewValue)
				grid.Sorting += OnSorting;
		}

		private static void OnSorting(object sender, DataGridSortingEventArgs e)
		{
			var comparer = GetComparer(e.Column);
			if (comparer == null)
				return;

			var grid = (DataGrid)sender;
			var direction = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
			foreach (var column in grid.Columns)
				column.SortDirection = null;
			e.Column.SortDirection = direction;
			comparer.Direction = direction;

			((ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource)).CustomSort = comparer;
			e.Handled = true;
		}
	}
}
