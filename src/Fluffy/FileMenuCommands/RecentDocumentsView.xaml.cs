using System.Windows.Controls;

namespace Fluffy.FileMenuCommands
{
	/// <summary>
	/// Interaction logic for RecentDocumentsView.xaml
	/// </summary>
	public partial class RecentDocumentsView : UserControl
	{
		/// <summary>
		/// Builds the control from RecentDocumentsView.xaml.
		/// </summary>
		public RecentDocumentsView()
		{
			this.InitializeComponent();
		}
	}
}
