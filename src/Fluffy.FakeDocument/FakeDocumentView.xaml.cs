/*
 * Code-behind for the placeholder document's view; the constructor only loads its XAML-defined
 * layout.
 */
using System.Windows.Controls;
using Fluffy.Library;

namespace Fluffy.FakeDocument
{
    public partial class FakeDocumentView : UserControl
    {
        #region .ctor

        public FakeDocumentView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
