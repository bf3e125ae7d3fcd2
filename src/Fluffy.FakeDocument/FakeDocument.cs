/*
 * Provides a placeholder document container that accepts any file and wraps it in a model and view
 * model on request.
 */
using Fluffy.Library;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;

namespace Fluffy.FakeDocument
{
    public class FakeDocument : IDocumentContainer
    {
        #region IDocumentContainer Members

        public string Title
        {
            get { return "Fake"; }
        }

        public DocumentViewModelBase GenerateViewModel(IFile file)
        {
            var model = new FakeDocumentModel(file);
            var viewmodel = new FakeDocumentViewModel(model);

            return viewmodel;
        }

        /// <summary>
        /// Accepts every file whatever its extension, so this container never declines a file.
        /// </summary>
        public bool IsFileExtensionSupported(IFile file) { return true; }

        #endregion
    }
}
