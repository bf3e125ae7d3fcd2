/*
 * Raises NewFileAction with a fresh NewFile and the chosen container; with no subscriber, creating
 * a new file does nothing.
 */
using System;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;

namespace Fluffy.FileMenuCommands
{
	internal class NewCommandModel
	{
		public event Action<IFile, IDocumentContainer> NewFileAction;

		public void CreateNew(IDocumentContainer target)
		{
			if (NewFileAction != null)
				NewFileAction(new NewFile(), target);
		}
	}
}
