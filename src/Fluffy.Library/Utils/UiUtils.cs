using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Fluffy.Library.Utils
{
	/// <summary>
	/// The Windows shell's icons, looked up from a name alone, as archive and torrent entries are
	/// not on disk.
	/// </summary>
	public static class UiUtils
	{
		private const uint FileAttributeDirectory = 0x10;
		private const uint FileAttributeNormal = 0x80;
		private const uint ShgfiIcon = 0x100;
		private const uint ShgfiLargeIcon = 0x0;
		private const uint ShgfiSmallIcon = 0x1;
		private const uint ShgfiOpenIcon = 0x2;
		private const uint ShgfiUseFileAttributes = 0x10;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct ShFileInfo
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			/// <summary>
			/// The sizes match SHFILEINFOW's fixed fields, and Marshal.SizeOf passes the total size
			/// as cbFileInfo.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShFileInfo psfi, uint cbFileInfo, uint uFlags);

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		public static ImageSource GetFileIcon(string path, bool large)
		{
			return GetIcon(path, FileAttributeNormal, large ? ShgfiLargeIcon : ShgfiSmallIcon);
		}

		public static ImageSource GetDirectoryIcon(bool large, bool open)
		{
			// With the directory attribute any name works; "folder" is never looked up on disk.
			return GetIcon("folder", FileAttributeDirectory, (large ? ShgfiLargeIcon : ShgfiSmallIcon) | (open ? ShgfiOpenIcon : 0));
		}

		private static ImageSource GetIcon(string name, uint attributes, uint flags)
		{
			var info = new ShFileInfo();
			// ShgfiUseFileAttributes makes the shell go by the name's extension and the given
			// attributes without touching the disk, so a path that does not exist still gets an
			// icon.
			SHGetFileInfo(name, attributes, ref info, (uint)Marshal.SizeOf(info), ShgfiIcon | ShgfiUseFileAttributes | flags);
			// No icon was found: return null, with no handle to destroy.
			if (info.hIcon == IntPtr.Zero)
				return null;

			try
			{
				var result = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
				// Frozen so the image can be used on any thread.
				result.Freeze();
				return result;
			}
			finally
			{
				// SHGetFileInfo hands out a new icon handle on each call; it is destroyed here
				// even when the conversion throws.
				DestroyIcon(info.hIcon);
			}
		}
	}
}
