using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Fluffy.Archive
{
    /// <summary>
    /// Interaction logic for ArchiveDocumentView.xaml
    /// </summary>
    public partial class ArchiveDocumentView : UserControl
    {
        private Point _pressedAt;

        /// <summary>
        /// Builds the tree and grid declared in the XAML.
        /// </summary>
        public ArchiveDocumentView()
        {
            InitializeComponent();
        }

        private ArchiveDocumentViewModel ViewModel
        {
            get { return (ArchiveDocumentViewModel)DataContext; }
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pressedAt = e.GetPosition(this);
        }

        /// <summary>
        /// A drag starts once the pressed mouse has moved past the system's drag distance.
        /// </summary>
        private bool IsDragging(MouseEventArgs e)
        {
            Vector moved = e.GetPosition(this) - _pressedAt;
            return e.LeftButton == MouseButtonState.Pressed
                && (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance);
        }

        private void OnFolderMouseMove(object sender, MouseEventArgs e)
        {
            // Handled, so the folders around the dragged one do not start a drag of their own.
            e.Handled = true;
            if (IsDragging(e))
            {
                ViewModel.DragDropForFileCommand.Execute(((FrameworkElement)sender).DataContext);
            }
        }

        private void OnRowMouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragging(e))
            {
                ViewModel.DragDropCommand.Execute(ListView.SelectedItems);
            }
        }

        private void OnRowMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OpenSelectedEntityCommand.Execute(((FrameworkElement)sender).DataContext);
        }
    }
}
