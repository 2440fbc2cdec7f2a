/*
 * Orders list-view items by the shell item held in each item's Tag, and wraps a shell item for a
 * combo box with its indent depth and icon. The sorter passes tagged items to ShellItem's own
 * comparison and puts untagged items first. A combo item fetches its icon once, when it is built.
 * It shows the shell item's text, and its string form is the path.
 */
#region Using directives

using System;
using System.Collections.Generic;


using System.Drawing;

using ShellDll;

#endregion

namespace Intuit.Tax.Installers.Setup
{
    internal class BrowserListSorter : System.Collections.IComparer
    {
        #region IComparer Members

        /// <summary>
        /// When both items carry a Tag, the result comes from ShellItem.CompareTo. When only x has
        /// one, 1 is returned, so tagged items sort after untagged ones. When neither has a Tag,
        /// the items are equal.
        /// </summary>
        public int Compare(object x, object y)
        {
            System.Windows.Forms.ListViewItem first = x as System.Windows.Forms.ListViewItem;
            System.Windows.Forms.ListViewItem second = y as System.Windows.Forms.ListViewItem;
            if ((null != first.Tag) && (null != second.Tag))
            {
                return ((ShellItem)first.Tag).CompareTo(second.Tag);
            }
            else if (null != first.Tag)
            {
                return 1;
            }
            else if (null != second.Tag)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }



    internal class BrowserComboItem 
    {
        private int indent;
        private ShellItem shellItem;
        private System.Drawing.Icon image;

        public BrowserComboItem(ShellItem shellItem, int indent)
        {
            this.shellItem = shellItem;
            this.indent = indent;
            // The icon is fetched once, by the shell item's image index, and cached. Later changes
            // to the shell item's image index are therefore not reflected by Image.
            this.image = ShellImageList.GetIcon(shellItem.ImageIndex, true);
        }


        public ShellItem ShellItem
        {
            get { return this.shellItem; }
        }

        public int Indent
        {
            get { return this.indent; }
        }

        public Icon Image
        {
            get { return this.image; }
        }

        public string Text
        {
            get { return this.ShellItem.Text; }
        }

        /// <summary>
        /// ToString yields the full path rather than Text. Any control that formats the item
        /// through ToString shows or matches on the path.
        /// </summary>
        public override string ToString()
        {
            return this.ShellItem.Path;
        }
    }
}
