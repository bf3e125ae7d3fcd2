// Stand-in for AvalonEdit's TextEditor: a plain WPF TextBox with the members Fluffy's text part
// calls (Text, Undo, Redo, CanUndo, CanRedo, Cut, Copy, Paste and TextChanged all come from TextBox).
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
	public class TextEditor : TextBox
	{
		public TextEditor()
		{
			AcceptsReturn = true;
			AcceptsTab = true;
			HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
		}
	}
}
