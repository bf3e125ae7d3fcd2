using System.Windows;
using Fluffy;

namespace Fluffy.Viewes
{
	/// <summary>
	/// Interaction logic for AboutView.xaml
	/// </summary>
	public partial class AboutView : Window
	{
		/// <summary>
		/// Builds the window from AboutView.xaml.
		/// </summary>
		public AboutView()
			: base()
		{
			this.InitializeComponent();
		}
	}
}
