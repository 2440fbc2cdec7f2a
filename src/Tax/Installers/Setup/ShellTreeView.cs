/*
 * Event argument types for a shell folder tree: one carries a context-menu hover text, and the
 * other carries the selected node together with the ShellItem kept in its Tag.
 */
using System;
using System.IO;
using System.Windows.Forms;

using ShellDll;

namespace Intuit.Tax.Installers.Setup
{
	#region Event Classes

	public class ContextMenuMouseHoverEventArgs : EventArgs
	{
		string info;

		public ContextMenuMouseHoverEventArgs(string info)
		{
			this.info = info;
		}

		public string ContextMenuItemInfo
		{
			get { return info; }
		}
	}

	public class SelectedFolderChangedEventArgs : EventArgs
	{
		#region Private members

		private TreeNode node;
		private ShellItem item;

		#endregion

		#region Public properties

		public TreeNode Node
		{
			get
			{
				return node;
			}
		}

		public ShellItem Item
		{
			get
			{
				return item;
			}
		}

		public string Path
		{
			get
			{
				return ShellItem.GetRealPath(item);
			}
		}

		#endregion

		#region Construction

		public SelectedFolderChangedEventArgs(TreeNode node)
		{
			this.node = node;
			// The cast throws InvalidCastException when Tag holds some other type, and a null node
			// throws before the cast.
			this.item = (ShellItem)node.Tag;
		}

		#endregion
	}

	#endregion
}
