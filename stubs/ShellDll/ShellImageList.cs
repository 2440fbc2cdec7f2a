// Stand-in for ShellDll's ShellImageList: the shell's icons, here two placeholders (folder, drive).
using System.Drawing;

namespace ShellDll
{
    /// <summary>
    /// The icons that ShellItem.ImageIndex points at, small (16x16) and large (32x32).
    /// </summary>
    public static class ShellImageList
    {
        internal const int FolderIndex = 0;
        internal const int DriveIndex = 1;

        private static readonly Icon[] placeholders = { SystemIcons.Application, SystemIcons.WinLogo };

        public static Icon GetIcon(int index, bool small)
        {
            int size = small ? 16 : 32;
            return Icon.FromHandle(new Bitmap(placeholders[index].ToBitmap(), size, size).GetHicon());
        }
    }
}
