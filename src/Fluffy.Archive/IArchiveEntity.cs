/*
 * Describes one node of an archive tree for display, carrying file facts, the SevenZip
 * ArchiveFileInfo it came from, and its child nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using SevenZip;

namespace Fluffy.Archive
{
    public interface IArchiveEntity
    {
        string FullFileName { get; }
        string FileName { get; }
        string SizeTitle { get; }
        ulong Size { get; }
        DateTime LastWriteTime { get; }
        string LastWriteTimeTitle { get; }
        ImageSource Icon { get; }
        string DisplayName { get; }
        bool IsDirectory { get; }
        bool IsRoot { get; }

        /// <summary>
        /// Only these two properties are settable, so a view can write selection and expansion
        /// state back to the node.
        /// </summary>
        bool IsSelected { get; set; }
        bool IsExpanded { get; set; }

        ArchiveFileInfo Info { get; }
        List<IArchiveEntity> Children { get; }
    }
}
