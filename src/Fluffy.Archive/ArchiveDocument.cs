/*
 * Marks a file as an archive when its last extension, in any letter case, appears in a fixed list
 * and the file is not a link file. For such files it builds the archive view model by first
 * reading the file into an archive model.
 */
using System;
using System.IO;
using System.Linq;
using Fluffy.Library.DocumentContainer;
using Fluffy.Library.FileSources;

namespace Fluffy.Archive
{
    /// <summary>
    /// Document container for archives opened through SevenZip
    /// </summary>
    public class ArchiveDocument : IDocumentContainer
    {
        private readonly string[] _supportedExtensions = new [] {".7z", ".XZ", ".BZIP2", ".BZ2", ".GZIP", ".GZ",
            ".TAR", ".ZIP", ".WIM", ".ARJ", ".CAB", ".CHM", ".CPIO", ".CramFS", ".DEB",
            ".DMG", ".FAT", ".HFS", ".ISO", ".LZH", ".LZMA", ".MBR", ".MSI", ".NSIS", ".NTFS", ".RAR",
            ".RPM", ".SquashFS", ".UDF", ".VHD", ".WIM", ".XAR", ".Z"};

        #region Implementation of IDocumentContainer

        public string Title { get { return "Archive"; } }

        public DocumentViewModelBase GenerateViewModel(IFile file)
        {
            var model = new ArchiveDocumentModel(file);
            return new ArchiveDocumentViewModel(model);
        }

        public bool IsFileExtensionSupported(IFile file)
        {
            // A link's name is the link itself, and links belong to the torrent document.
            if (file is LinkFile)
            {
                return false;
            }

            var extension = Path.GetExtension(file.FileName);

            // Path.GetExtension keeps the dot and takes only the last part, so "data.tar.gz"
            // yields ".gz" and matches through that entry.
            return _supportedExtensions.Any(x => x.Equals(extension, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion
    }
}
