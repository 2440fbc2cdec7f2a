using System;
using System.IO;
using System.Windows.Forms;
using ShellDll;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The folder tree of the destination screen. Each node's Tag is the ShellItem of its
    /// folder; a folder's subfolders are read when it is first expanded.
    /// </summary>
    public class Browser : UserControl
    {
        private TreeView m_tree;
        private SpecialFolders m_startUpDirectory;

        public event SelectedFolderChangedEventHandler SelectedFolderChanged;

        public Browser()
        {
            m_tree = new TreeView();
            m_tree.Dock = DockStyle.Fill;
            m_tree.HideSelection = false;
            m_tree.Sorted = true;
            m_tree.BeforeExpand += tree_BeforeExpand;
            m_tree.AfterSelect += tree_AfterSelect;
            Controls.Add(m_tree);
            foreach (string drive in Directory.GetLogicalDrives())
                m_tree.Nodes.Add(createNode(drive));
        }

        public ShellBrowser ShellBrowser { get; set; }

        /// <summary>
        /// The folder shown expanded at first.
        /// </summary>
        public SpecialFolders StartUpDirectory
        {
            get { return m_startUpDirectory; }
            set
            {
                m_startUpDirectory = value;
                string path = Environment.GetFolderPath((Environment.SpecialFolder)value);
                if (!String.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    TreeNode node = findNode(path);
                    if (node != null)
                        node.Expand();
                }
            }
        }

        /// <summary>
        /// The selected folder's node. A node that is not in this tree is not selected.
        /// </summary>
        public TreeNode SelectedNode
        {
            get { return m_tree.SelectedNode; }
            set
            {
                if (value == null || value.TreeView == m_tree)
                    m_tree.SelectedNode = value;
            }
        }

        /// <summary>
        /// Selects the folder at path, opening the folders above it; expand opens it too.
        /// </summary>
        public void SelectPath(string path, bool expand)
        {
            if (String.IsNullOrEmpty(path))
                return;
            TreeNode node = findNode(path.Replace("&&", "&"));
            if (node == null)
                return;
            m_tree.SelectedNode = node;
            if (expand)
                node.Expand();
            node.EnsureVisible();
        }

        /// <summary>
        /// Adds the folder at fullPath under parent, once.
        /// </summary>
        public void AddNewFolder(TreeNode parent, string fullPath)
        {
            TreeNodeCollection nodes = parent != null ? parent.Nodes : m_tree.Nodes;
            if (parent != null)
                loadChildren(parent);
            foreach (TreeNode node in nodes)
            {
                if (samePath(ShellItem.GetRealPath((ShellItem)node.Tag), fullPath))
                    return;
            }
            nodes.Add(createNode(fullPath));
        }

        private static TreeNode createNode(string path)
        {
            ShellItem item = new ShellItem(path);
            TreeNode node = new TreeNode(item.Text);
            node.Tag = item;
            // a placeholder child shows the expander until the subfolders are read
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private static void loadChildren(TreeNode node)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
                return;
            node.Nodes.Clear();
            try
            {
                foreach (string dir in Directory.GetDirectories(ShellItem.GetRealPath((ShellItem)node.Tag)))
                    node.Nodes.Add(createNode(dir));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Browser: cannot read folder " + ex.Message);
            }
        }

        private static bool samePath(string a, string b)
        {
            return String.Equals(a.TrimEnd('\\', '/'), b.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The node of the folder at path, reading the folders on the way; null if there is none.
        /// </summary>
        private TreeNode findNode(string path)
        {
            string fullPath;
            try
            {
                fullPath = Path.GetFullPath(path);
            }
            catch (Exception)
            {
                return null;
            }
            TreeNodeCollection nodes = m_tree.Nodes;
            bool descended = true;
            while (descended)
            {
                descended = false;
                foreach (TreeNode node in nodes)
                {
                    string nodePath = ShellItem.GetRealPath((ShellItem)node.Tag);
                    if (samePath(nodePath, fullPath))
                        return node;
                    string prefix = nodePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? nodePath : nodePath + Path.DirectorySeparatorChar;
                    if (fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        loadChildren(node);
                        node.Expand();
                        nodes = node.Nodes;
                        descended = true;
                        break;
                    }
                }
            }
            return null;
        }

        private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            loadChildren(e.Node);
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (SelectedFolderChanged != null && e.Node != null && e.Node.Tag != null)
                SelectedFolderChanged(this, new SelectedFolderChangedEventArgs(e.Node));
        }
    }
}
