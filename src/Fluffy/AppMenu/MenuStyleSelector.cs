/*
 * Chooses a menu entry's style from its runtime type, using the two style properties set on the
 * selector.
 */
using System.Windows;
using System.Windows.Controls;
using Fluffy;
using Fluffy.Library.DocumentContainer;
using Fluffy.AppMenu;

namespace Fluffy.AppMenu
{
	public class MenuStyleSelector : StyleSelector
	{
		public Style SeparatorStyle { get; set; }
		public Style CommandStyle { get; set; }

		public override Style SelectStyle(object item, DependencyObject container)
		{
			if (item is SeparatorItem)
				return SeparatorStyle;

			if (item is CommandItem)
				return CommandStyle;

			// Any other item type gets null, so the default style applies.
			return null;
		}
	}
}
