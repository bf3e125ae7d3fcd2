/*
 * TextDocument is a document container that accepts .txt, .xml and .ini files and turns each
 * accepted file into a TextDocumentModel wrapped in a TextDocumentViewModel. The model holds only
 * the file reference: it reads the whole file from disk each time its Text is read, returns empty
 * text for a NewFile, and writes text back with File.WriteAllText, either to the file's own path
 * or to a path it is given.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Fluffy.Library;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;
using Fluffy.Library.Mvvm;
using Fluffy.Library.Utils;
using ICSharpCode.AvalonEdit;

namespace Fluffy.Text
{
    public class TextDocument : IDocumentContainer
    {
        public string Title { get { return "Text"; } }

        public DocumentViewModelBase GenerateViewModel(IFile file)
        {
            var documentModel = new TextDocumentModel(file);
            var viewModel = new TextDocumentViewModel(documentModel);

            return viewModel;
        }

        private readonly string[] _supportedExtensions = { ".TXT", ".XML", ".INI"};

        public bool IsFileExtensionSupported(IFile file)
        {
            // A link's name is the link itself, not a file name with an extension.
            if (file is LinkFile)
                return false;

            var fileExtension = Path.GetExtension(file.FileName);
            // Path.GetExtension keeps the leading dot, so "notes.Txt" gives ".Txt", which matches
            // ".TXT" when case is ignored; a name with no extension gives an empty string and
            // matches none of the list.
            return _supportedExtensions.Any(x => x.Equals(fileExtension, StringComparison.InvariantCultureIgnoreCase));
        }
    }

    class TextDocumentModel
    {
        private readonly IFile _file;

        public TextDocumentModel(IFile file)
        {
            _file = file;
        }

        public string Text
        {
            get
            {
                // Nothing is cached, so every read goes to the file on disk again; a NewFile has
                // no file there yet.
                if (IsNewFile)
                    return string.Empty;
                else
                    return File.ReadAllText(_file.FilePath);
            }
        }

        public bool IsNewFile
        {
            get { return _file is NewFile; }
        }

        public void SaveText(string text)
        {
            File.WriteAllText(_file.FilePath, text);
        }

        /// <summary>
        /// The stored _file is left unchanged, so a later SaveText still writes to the original
        /// path.
        /// </summary>
        public void SaveTextAs(string path, string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
