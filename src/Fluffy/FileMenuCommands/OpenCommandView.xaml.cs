using System.Windows.Controls;

namespace Fluffy.FileMenuCommands
{
	/// <summary>
	/// Interaction logic for OpenCommandView.xaml
	/// </summary>
	internal partial class OpenCommandView : UserControl
	{
		/// <summary>
		/// Builds the control from OpenCommandView.xaml.
		/// </summary>
		public OpenCommandView()
		{
			this.InitializeComponent();
		}
	}
}
