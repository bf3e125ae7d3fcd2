using System.Windows;
using Fluffy;

namespace Fluffy
{
	/// <summary>
	/// Interaction logic for MainWindowView.xaml
	/// </summary>
	internal partial class MainWindowView : Window
	{
		/// <summary>
		/// Builds the window from MainWindowView.xaml.
		/// </summary>
		public MainWindowView()
		{
			this.InitializeComponent();
		}
	}
}
