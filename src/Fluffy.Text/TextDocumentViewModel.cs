/*
 * TextDocumentViewModel joins a TextDocumentModel to the AvalonEdit TextEditor that the view
 * passes in through the TextControlInitialized command. Until that command runs, _textEditor is
 * null, and the clipboard, undo, redo and save commands all work on it, so they need the editor to
 * have loaded first. Once the editor is set, its TextChanged event refreshes undo and redo, and
 * Close removes that handler.
 */
using System;
using System.Windows.Input;
using Fluffy.Library;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.Mvvm;
using Fluffy.Library.Utils;
using ICSharpCode.AvalonEdit;
using Command = Fluffy.Library.Mvvm.Command;

namespace Fluffy.Text
{
    public class TextDocumentViewModel : DocumentViewModelBase
    {
        private readonly TextDocumentModel _model;
        /// <summary>
        /// Undo and redo are kept in fields, unlike the commands built anew on each get, because
        /// OnTextChanged must raise CanExecuteChanged on the same instances the menu holds.
        /// </summary>
        private readonly Command _undoCommand;
        private readonly Command _redoCommand;
        private TextEditor _textEditor;

        internal TextDocumentViewModel(TextDocumentModel model)
        {
            _model = model;
            _undoCommand = new Command(() => _textEditor.Undo(), () => _textEditor.CanUndo);
            _redoCommand = new Command(() => _textEditor.Redo(), () => _textEditor.CanRedo);
        }

        public string Text { get { return _model.Text; } }

        public override ICommand CutCommand
        {
            get { return new Fluffy.Library.Mvvm.Command(() => _textEditor.Cut()); }
        }

        public override ICommand CopyCommand
        {
            get { return new Fluffy.Library.Mvvm.Command(() => _textEditor.Copy()); }
        }

        public override ICommand PasteCommand
        {
            get { return new Fluffy.Library.Mvvm.Command(() => _textEditor.Paste()); }
        }

        public override ICommand SaveCommand
        {
            get { return new Fluffy.Library.Mvvm.Command(OnSave); }
        }

        public override ICommand SaveAsCommand
        {
            get { return new Fluffy.Library.Mvvm.Command(OnSaveAs); }
        }

        private void OnSave()
        {
            // A NewFile has no path to write to, and SaveTextAs does not give it one, so every
            // Save of such a document asks for a path again.
            if (_model.IsNewFile)
                OnSaveAs();
            else
                _model.SaveText(_textEditor.Text);
        }

        private void OnSaveAs()
        {
            var path = PathUtils.SelectFileForSave("Save As");
            // A null or empty path writes nothing.
            if (string.IsNullOrEmpty(path)) return;
            
            _model.SaveTextAs(path, _textEditor.Text);
        }

        public override CommandsContainer Menu1
        {
            get
            {
                return new CommandsContainer("Text")
                {
                    Children =
                    {
                        new CommandItem("Undo", _undoCommand),
                        new CommandItem("Redo", _redoCommand),
                    }
                };
            }
        }

        public ICommand TextControlInitialized
        {
            // The view's behavior runs this with its editor on Loaded and again whenever the bound
            // command changes.
            get { return new Command<TextEditor>(OnTextControlInitialized); }
        }

        private void OnTextControlInitialized(TextEditor textEditor)
        {
            // Loaded fires again when the editor re-enters the visual tree; it still holds this
            // document's text, edits included, and its handler.
            if (textEditor == _textEditor)
                return;

            _textEditor = textEditor;
            // The file is read from disk at this point; from then on, edits live only in the
            // editor until one of the save commands writes them.
            _textEditor.Text = _model.Text;
            _textEditor.TextChanged += OnTextChanged;
        }

        public void OnTextChanged(object sender, EventArgs e)
        {
            // Each edit can change whether undo or redo is possible, so the menu must query
            // CanUndo and CanRedo again.
            _undoCommand.RaiseCanExecuteChanged();
            _redoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A document closed before its editor loaded never subscribed, so there is nothing to
        /// remove.
        /// </summary>
        public override void Close()
        {
            // The next text document reuses the same editor, so this one's handler leaves it.
            if (_textEditor != null)
                _textEditor.TextChanged -= OnTextChanged;
        }
    }
}
