// Stand-in for AvalonEdit's TextEditor: a plain WPF TextBox with the members Fluffy's text part
// calls (Undo, Redo, CanUndo, CanRedo, Cut, Copy, Paste and TextChanged come from TextBox; Text
// set from code starts a new undo history, as AvalonEdit's does).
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

		public new string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				// Turning undo off clears the TextBox's undo stack.
				IsUndoEnabled = false;
				IsUndoEnabled = true;
			}
		}
	}
}
