using System.Windows.Controls;

namespace Fluffy.Archive
{
    /// <summary>
    /// Interaction logic for ArchiveDocumentView.xaml
    /// </summary>
    public partial class ArchiveDocumentView : UserControl
    {
        /// <summary>
        /// Builds the tree and grid declared in the XAML.
        /// </summary>
        public ArchiveDocumentView()
        {
            InitializeComponent();
        }
    }
}
