/*
 * Makes a DataGrid's selection bindable: while attached, each SelectionChanged event stores the
 * grid's SelectedItems list in the SelectedItems dependency property. That property has no change
 * callback, so writing it does not alter the grid's selection.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Fluffy.Archive.Behaviors
{
	public class BindableSelectedItemsBehavior : Behavior<DataGrid>
	{
		public static readonly DependencyProperty SelectedItemsProperty =
			DependencyProperty.Register("SelectedItems", typeof (IList), typeof (BindableSelectedItemsBehavior),
			                            new UIPropertyMetadata(null));

		public IList SelectedItems { get { return (IList) GetValue(SelectedItemsProperty); }
			 set { SetValue(SelectedItemsProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.SelectionChanged += OnSelectedItemsChanged;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			AssociatedObject.SelectionChanged -= OnSelectedItemsChanged;
		}

		private void OnSelectedItemsChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			// Reads the grid's own list rather than building one from the event's added and
			// removed items.
			SelectedItems = AssociatedObject.SelectedItems;
		}
	}
}
