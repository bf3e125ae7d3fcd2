/*
 * Wraps one archive entry's metadata for display and holds the child list that the document view
 * model fills in while building the folder tree. Directories report a size of 0 and an empty size
 * title, and a LastWriteTime of MinValue shows as an empty string. IsSelected and IsExpanded raise
 * change notifications only when their values actually change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Fluffy.Library.Mvvm;
using Fluffy.Library.Utils;
using SevenZip;

namespace Fluffy.Archive
{
    [DebuggerDisplay("{DisplayName}")]
    public class ArchiveEntityViewModel : ViewModelBase, IArchiveEntity
    {
        private readonly ArchiveFileInfo _info;
        private readonly List<IArchiveEntity> _children = new List<IArchiveEntity>();
        private bool _isSelected;
        /// <summary>
        /// Nodes start expanded, so a bound tree view shows the whole hierarchy until the user
        /// collapses it.
        /// </summary>
        private bool _isExpanded = true;

        public ArchiveEntityViewModel(ArchiveFileInfo info)
        {
            _info = info;
        }

        public string FullFileName
        {
            get
            {
                return _info.FileName;
            }
        }

        public string FileName
        {
            get
            {
                return Path.GetFileName(_info.FileName);
            }
        }

        public ulong Size
        {
            get
            {
                // A directory's size is reported as 0, whatever the archive records for it.
                return _info.IsDirectory? 0 : _info.Size;
            }
        }

        public string SizeTitle
        {
            get
            {
                return _info.IsDirectory? string.Empty : TitleUtils.GetTitleForSize(_info.Size);
            }
        }

        public DateTime LastWriteTime
        {
            get
            {
                return _info.LastWriteTime;
            }
        }

        public string LastWriteTimeTitle
        {
            get
            {
                // Uses the invariant culture, so the date text looks the same whatever the user's
                // locale.
                return _info.LastWriteTime != DateTime.MinValue ? _info.LastWriteTime.ToString(CultureInfo.InvariantCulture) : string.Empty;
            }
        }

        public ImageSource Icon
        {
            get
            {
                if (IsDirectory)
                {
                    return UiUtils.GetDirectoryIcon(false, false);
                }
                return UiUtils.GetFileIcon(FullFileName, false);
            }
        }

        public string DisplayName
        {
            get
            {
                // Shows only the last backslash-separated segment; for example, "a\b\c.txt" gives
                // "c.txt", and a name with no backslash is shown whole.
                return !_info.FileName.Contains("\\") ? _info.FileName : _info.FileName.Substring(_info.FileName.LastIndexOf('\\') +1);
            }
        }

        public bool IsDirectory
        {
            get
            {
                return _info.IsDirectory;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public ArchiveFileInfo Info
        {
            get
            {
                return _info;
            }
        }

        public List<IArchiveEntity> Children
        {
            get
            {
                return _children;
            }
        }

        public IArchiveEntity[] Folders
        {
            get
            {
                // Excludes "..." back-links (IsRoot) so that only real subdirectories appear as
                // tree nodes.
                return _children.Where(x => x.IsDirectory && !x.IsRoot).ToArray();
            }
        }

        public bool IsRoot
        {
            get
            {
                // Always false here; only the "..." wrapper reports true.
                return false;
            }
        }
    }
}
