/*
 * Holds the file that a placeholder document was opened for, fixed once constructed.
 */
using Fluffy.Library.FileSources;

namespace Fluffy.FakeDocument
{
    internal class FakeDocumentModel
    {
        private readonly IFile _file;

        public FakeDocumentModel(IFile file)
        {
            _file = file;
        }

        public IFile File
        {
            get { return _file; }
        }
    }
}
