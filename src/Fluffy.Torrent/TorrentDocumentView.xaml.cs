/*
 * Code-behind for the torrent document view; it only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Fluffy.Library.Controls;

namespace Fluffy.Torrent
{
	public partial class TorrentDocumentView
	{
		#region Constructor

		public TorrentDocumentView()
		{
			InitializeComponent();
		}

		#endregion
	}
}
