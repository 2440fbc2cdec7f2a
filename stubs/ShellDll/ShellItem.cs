// Stand-in for ShellDll's ShellItem: one folder of the shell namespace, here a file-system folder.
using System;
using System.IO;

namespace ShellDll
{
    /// <summary>
    /// A folder, with its display name, path and icon.
    /// </summary>
    public class ShellItem : IComparable
    {
        private readonly DirectoryInfo directory;

        public ShellItem(string path)
        {
            directory = new DirectoryInfo(path);
        }

        /// <summary>
        /// The display name: the folder's name, or the whole path for a root.
        /// </summary>
        public string Text
        {
            get { return directory.Parent == null ? directory.FullName : directory.Name; }
        }

        public string Path
        {
            get { return directory.FullName; }
        }

        /// <summary>
        /// The index of the item's icon in ShellImageList.
        /// </summary>
        public int ImageIndex
        {
            get { return directory.Parent == null ? ShellImageList.DriveIndex : ShellImageList.FolderIndex; }
        }

        /// <summary>
        /// Orders items by display name, ignoring case.
        /// </summary>
        public int CompareTo(object obj)
        {
            ShellItem other = obj as ShellItem;
            if (other == null)
            {
                throw new ArgumentException("Object is not a ShellItem.", "obj");
            }
            return string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// The file-system path of the item.
        /// </summary>
        public static string GetRealPath(ShellItem item)
        {
            return item.Path;
        }
    }
}
