using System.Windows.Controls;

namespace Fluffy.Text
{
    /// <summary>
    /// Interaction logic for TextDocumentView.xaml
    /// </summary>
    public partial class TextDocumentView : UserControl
    {
        /// <summary>
        /// Building the XAML attaches the behavior that hands the editor to the view model.
        /// </summary>
        public TextDocumentView()
        {
            InitializeComponent();
        }
    }
}
