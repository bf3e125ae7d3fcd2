/*
 * Makes a TreeView's selected item bindable: once attached, each SelectedItemChanged event copies
 * the new item into the SelectedItem dependency property. The flow is one-way, since the property
 * has no change callback, so setting SelectedItem does not select anything in the tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Fluffy.Archive.Behaviors
{
	public class BindableSelectedItemBehavior : Behavior<TreeView>
	{
		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehavior), new UIPropertyMetadata(null));

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
		}

		private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			SelectedItem = e.NewValue;
		}
	}
}
