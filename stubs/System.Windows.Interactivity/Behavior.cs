// Stand-in for System.Windows.Interactivity's Behavior<T>: a Freezable, so that when it sits in an
// element's Interaction.Behaviors its own bindings resolve through the element's DataContext.
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
	public abstract class Behavior : Freezable
	{
		internal abstract void Attach(DependencyObject associatedObject);

		internal abstract void Detach();

		protected override Freezable CreateInstanceCore()
		{
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	public abstract class Behavior<T> : Behavior where T : DependencyObject
	{
		private T _associatedObject;

		protected T AssociatedObject
		{
			get { return _associatedObject; }
		}

		protected virtual void OnAttached()
		{
		}

		protected virtual void OnDetaching()
		{
		}

		internal override void Attach(DependencyObject associatedObject)
		{
			_associatedObject = (T)associatedObject;
			OnAttached();
		}

		internal override void Detach()
		{
			OnDetaching();
			_associatedObject = null;
		}
	}
}
