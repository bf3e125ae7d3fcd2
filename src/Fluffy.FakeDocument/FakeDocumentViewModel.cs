/*
 * Exposes a placeholder document to the shell: it reports the wrapped file's name and fills each
 * overridden editing, saving and menu slot with a disabled command or an empty container, so the
 * document offers no actions.
 */
using System;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.Mvvm.Commands;

namespace Fluffy.FakeDocument
{
    public class FakeDocumentViewModel : DocumentViewModelBase
    {
        private readonly FakeDocumentModel _model;

        internal FakeDocumentViewModel(FakeDocumentModel model)
        {
            // Rejects a null model up front, because FileName dereferences it on every read.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            _model = model;
        }

        public string FileName
        {
            get { return _model.File.FileName; }
        }

        #region implemented abstract members of DocumentViewModelBase
        public override System.Windows.Input.ICommand CutCommand
        {
            // Each read builds a fresh DisabledCommand, so callers never share one command
            // instance.
            get { return new DisabledCommand(); }
        }

        public override System.Windows.Input.ICommand CopyCommand
        {
            get { return new DisabledCommand(); }
        }

        public override System.Windows.Input.ICommand PasteCommand
        {
            get { return new DisabledCommand(); }
        }

        public override System.Windows.Input.ICommand SaveCommand
        {
            get { return new DisabledCommand(); }
        }

        public override System.Windows.Input.ICommand SaveAsCommand
        {
            get { return new DisabledCommand(); }
        }

        public override CommandsContainer Menu1
        {
            // Each read returns a new, empty container, leaving this menu with no entries.
            get { return new CommandsContainer(); }
        }

        public override CommandsContainer Menu2
        {
            get { return new CommandsContainer(); }
        }

        public override CommandsContainer Menu3
        {
            get { return new CommandsContainer(); }
        }

        /// <summary>
        /// This class acquires no resources, so closing has nothing to release.
        /// </summary>
        public override void Close()
        {
        }
        #endregion
    }
}
