using System.Windows.Controls;

namespace Fluffy.FileMenuCommands
{
	/// <summary>
	/// Interaction logic for NewCommandView.xaml
	/// </summary>
	public partial class NewCommandView : UserControl
	{
		/// <summary>
		/// Builds the control from NewCommandView.xaml.
		/// </summary>
		public NewCommandView()
		{
			this.InitializeComponent();
		}
	}
}
