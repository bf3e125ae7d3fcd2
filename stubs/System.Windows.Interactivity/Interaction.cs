// Stand-in for System.Windows.Interactivity's Interaction.Behaviors: the attached collection that
// attaches each behavior added to it to the element that holds it.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
	public static class Interaction
	{
		/// <summary>
		/// Registered under another name than Behaviors, so that the XAML reader fills the
		/// collection through GetBehaviors.
		/// </summary>
		private static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

		public static BehaviorCollection GetBehaviors(DependencyObject obj)
		{
			var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if (behaviors == null)
			{
				behaviors = new BehaviorCollection(obj);
				obj.SetValue(BehaviorsProperty, behaviors);
			}
			return behaviors;
		}
	}

	public sealed class BehaviorCollection : FreezableCollection<Behavior>
	{
		private readonly DependencyObject _owner;

		internal BehaviorCollection(DependencyObject owner)
		{
			_owner = owner;
			((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
				foreach (Behavior behavior in e.OldItems)
					behavior.Detach();
			if (e.NewItems != null)
				foreach (Behavior behavior in e.NewItems)
					behavior.Attach(_owner);
		}

		protected override Freezable CreateInstanceCore()
		{
			return new BehaviorCollection(_owner);
		}
	}
}
