/*
 * Shows the machine's drives and folders as a tree and rebuilds it by merging fresh file-system
 * listings into the existing nodes, so nodes that survive keep their children and expanded state.
 * A path can be selected by walking the tree segment by segment, and the selected node is then
 * scrolled into the middle band of the view. A double-click, Return, Space or the context menu
 * picks a default action for the selected folder: it either raises NodeSelected or expands or
 * collapses the node. Mouse handlers share a double-click flag with the before-expand and
 * before-collapse handlers, and a count of raised selections decides what Tab does.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using MoreLinq;
using DataBrowser.Extensions;

namespace DataBrowser
{
    [DefaultEvent("NodeSelected")]
    public partial class FolderTree : UserControl
    {
        /// <summary>
        /// Backing delegate for NodeSelected; the event's custom accessors add to and remove from
        /// it, and only OnNodeSelected invokes it.
        /// </summary>
        private TreeViewEventHandler _onNodeSelected;
        /// <summary>
        /// Set on each mouse down and cleared by the next BeforeExpand or BeforeCollapse, so a
        /// double-click does not toggle the node itself and PerformContextualDefaultAction decides
        /// what happens instead.
        /// </summary>
        private bool _isDoubleClick;
        /// <summary>
        /// Raised-selection count; while it is zero, Tab performs the default action instead of
        /// moving focus to the grid.
        /// </summary>
        private int _selectCount;
        private Font _fontRegular;
        private Font _fontBold;
        /// <summary>
        /// Public, so callers can read how long the last SelectPath took.
        /// </summary>
        public Stopwatch Stopwatch = new Stopwatch();
        /// <summary>
        /// WM_VSCROLL with SB_LINEUP or SB_LINEDOWN scrolls the tree by one line per message.
        /// </summary>
        private const int WmVscroll = 0x115;
        private const int SbLineup = 0;
        private const int SbLinedown = 1;

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        public FolderTree()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads null when the tree does not exist yet or nothing is selected; setting it rebuilds
        /// the drive list and selects the path.
        /// </summary>
        public string Path
        {
            get {
                if (tree == null) return null;
                TreeNode node = tree.SelectedNode;
                return node == null ? null : node.FileSystemPath();
            }
            set { SelectPath(value); }
        }

        /// <summary>
        /// Drives are refreshed even for a null path. For "C:\Data\Run1" the segments are "C:",
        /// "Data" and "Run1"; the first gets a backslash so it matches the drive node "C:\". Empty
        /// segments from doubled or trailing backslashes are skipped. Expanding each match fires
        /// AfterExpand, which lists that node's children so the next segment can be found. The
        /// first segment without a match stops the walk and leaves the deepest matched node
        /// selected.
        /// </summary>
        public void SelectPath(string path)
        {
            Stopwatch.Restart();
            tree.BeginUpdate();
            try
            {
                UpdateDriveNodes();
                if (path == null) return;

                var nodes = tree.Nodes;
                string[] folders = path.Split('\\');
                for (int i = 0; i < folders.Length; i++) {
                    string part = folders[i];
                    if (! string.IsNullOrWhiteSpace(part)) {
                        if (i == 0) part += "\\";
                        TreeNode node = nodes.Cast<TreeNode>()
                            .FirstOrDefault(n => string.Equals(n.Text, part, StringComparison.OrdinalIgnoreCase));
                        if (node == null) return;
                        tree.SelectedNode = node;
                        node.Expand();
                        nodes = node.Nodes;
                    }
                }
            }
            finally
            {
                // The first update batch is closed before centering, and the centering scrolls run
                // in a batch of their own.
                tree.EndUpdate();
                tree.BeginUpdate();
                EnsureSelectedNodeInVerticalCenter();
                tree.EndUpdate();
                Logging.Info(String.Format("Build tree {0}ms", Stopwatch.ElapsedMilliseconds), null, "SelectPath");
                Stopwatch.Stop();
            }
        }

        /// <summary>
        /// Scrolls one line at a time until the node's top edge lies in the middle third of the
        /// view. With a client height of 300 the band is 100 to 200, so a node at Y 450 is scrolled
        /// down until Y is 200 or less. Each direction is capped at 100 lines.
        /// </summary>
        private void EnsureSelectedNodeInVerticalCenter()
        {
            if (tree.SelectedNode == null) return;
            for (int i = 0; i < 100; i++) {
                if (tree.SelectedNode.Bounds.Y <= tree.ClientSize.Height * 2 / 3) break;
                SendMessage(tree.Handle, WmVscroll, SbLinedown, 0);
            }
            for (int i = 0; i < 100; i++) {
                if (tree.SelectedNode.Bounds.Y >= tree.ClientSize.Height / 3) break;
                SendMessage(tree.Handle, WmVscroll, SbLineup, 0);
            }
        }


        public event TreeViewEventHandler NodeSelected
        {
            add { _onNodeSelected += value; }
            remove { _onNodeSelected -= value; }
        }

        private void Tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            PerformContextualDefaultAction();
        }

        /// <summary>
        /// The order of checks matches the bolding order in menuContext_Opening, so the bold menu
        /// entry names what a double-click or Return will do.
        /// </summary>
        private void PerformContextualDefaultAction()
        {
            var node = tree.SelectedNode;
            // Directory.Exists returns false for null, so no selection and a folder that is gone
            // or a drive that is not ready do nothing.
            if (!Directory.Exists(node?.FileSystemPath())) return;

            if (node.HasDataFiles() || node.IsMethod())
                OnNodeSelected(new TreeViewEventArgs(node));

            else if (node.IsExpanded)
                node.Collapse();
            else if (node.HasNonDataFileFolders())
                node.Expand();
        }

        /// <summary>
        /// Counts the selection before raising it, and copies the delegate to a local before the
        /// null check.
        /// </summary>
        protected virtual void OnNodeSelected(TreeViewEventArgs e)
        {
            _selectCount++;
            var handler = _onNodeSelected;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Existing drive nodes that match a reported drive name, ignoring case, are kept. A new
        /// drive is inserted where the comparison with an existing node returns 1, or otherwise
        /// appended. Nodes for drives that are no longer reported are removed, and then each
        /// drive's folders are refreshed.
        /// </summary>
        private void UpdateDriveNodes()
        {
            // Starts as every current node; each matched node is struck off, so the leftovers are
            // the stale ones.
            var removed = tree.Nodes.Cast<TreeNode>().ToList();
            foreach (var driveInfo in DriveInfo.GetDrives())
            {
                var driveNode = new TreeNode(driveInfo.Name);
                bool add = true;
                int i = 0;
                foreach (TreeNode existingDrive in tree.Nodes)
                {
                    int comp = string.Compare(existingDrive.Text, driveNode.Text, StringComparison.InvariantCultureIgnoreCase);
                    if (comp == 0) {
                        removed.Remove(existingDrive);
                        add = false;
                        break;
                    }
                    if (comp == 1) {
                        tree.Nodes.Insert(i, driveNode);
                        add = false;
                        break;
                    }
                    i++;
                }

                if (add) tree.Nodes.Add(driveNode);
            }

            removed.ForEach(tree.Nodes.Remove);

            foreach (TreeNode driveNode in tree.Nodes)
                UpdateFolderNodes(driveNode);
        }

        /// <summary>
        /// A full path of length 3 is a drive root such as "C:\"; drives that are not ready are
        /// left as they are. Hidden and system folders are skipped. A subfolder that counts as a
        /// data file gets no node; instead it gives its parent image index 1.
        /// </summary>
        private static void UpdateFolderNodes(TreeNode parent)
        {
            string fullPath = parent.FullPath;
            if (fullPath.Length == 3 && ! new DriveInfo(fullPath).IsReady)
                return;

            try
            {
                var removed = parent.Nodes.Cast<TreeNode>().ToList();
                foreach (var folder in Directory.GetDirectories(fullPath))
                {
                    var info = new DirectoryInfo(folder);
                    if (info.Attributes.HasFlag(FileAttributes.Hidden) || info.Attributes.HasFlag(FileAttributes.System))
                        continue;

                    int i = 0;
                    bool add = true;
                    var folderNode = new TreeNode(System.IO.Path.GetFileName(folder));
                    if (folderNode.IsDataFile())
                    {
                        parent.ImageIndex = parent.SelectedImageIndex = 1;
                    }
                    else
                    {
                        foreach (TreeNode existingFolder in parent.Nodes)
                        {
                            int comp = string.Compare(existingFolder.Text, folderNode.Text, StringComparison.InvariantCultureIgnoreCase);
                            if (comp == 0) {
                                removed.Remove(existingFolder);
                                add = false;
                                break;
                            }

                            if (comp == 1) {
                                parent.Nodes.Insert(i, folderNode);
                                add = false;
                                break;
                            }
                            i++;
                        }
                        if (add) parent.Nodes.Add(folderNode);
                    }
                }
                // Stale child nodes are dropped only after the whole listing succeeded.
                removed.ForEach(parent.Nodes.Remove);
            }
            catch
            {
                /// silent failure. Often caused by files and folder locks or security issues
            }

            // Grandchildren are listed only under expanded parents, so a collapsed node still gets
            // its children, which lets the tree show that it can be expanded.
            foreach (TreeNode folderNode in parent.Nodes)
                if (parent.IsExpanded)
                    UpdateFolderNodes(folderNode);
        }

        /// <summary>
        /// Refreshes the expanded node's children and, because the node is now expanded, one level
        /// below them.
        /// </summary>
        private void Tree_AfterExpand(object sender, TreeViewEventArgs e)
        {
            UpdateFolderNodes(e.Node);
        }

        private void tree_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click selects the node under the cursor, so the context menu acts on that
            // node rather than the old selection.
            _isDoubleClick = e.Clicks > 1;
            if (e.Button != MouseButtons.Right) return;
            
            TreeNode node = tree.GetNodeAt(tree.PointToClient(Cursor.Position));
            if (node != null) tree.SelectedNode = node;
        }

        private void tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Only user-driven toggles right after a double-click are cancelled; Expand() calls
            // from code are allowed.
            if (_isDoubleClick && e.Action == TreeViewAction.Collapse)
                e.Cancel = true;
            _isDoubleClick = false;
        }

        private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (_isDoubleClick && e.Action == TreeViewAction.Expand) 
                e.Cancel = true;
            _isDoubleClick = false;
        }

        private void tsmiExpand_Click(object sender, EventArgs e)
        {
            if (tree.SelectedNode != null)
                tree.SelectedNode.Expand();
        }

        private void tsmiCollapse_Click(object sender, EventArgs e)
        {
            if (tree.SelectedNode != null)
                tree.SelectedNode.Collapse();
        }

        /// <summary>
        /// Hands an existing folder path to Process.Start; a failure is logged rather than thrown.
        /// </summary>
        private void tsmiExplore_Click(object sender, EventArgs e)
        {
            string path = tree.SelectedNode?.FileSystemPath();
            if (!Directory.Exists(path)) return;
            try
            {
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                Logging.Error(ex.Message, null, "tsmiExplore_Click");
            }
        }

        private void tsmiCopy_Click(object sender, EventArgs e)
        {
            string path = tree.SelectedNode?.FileSystemPath();
            if (!Directory.Exists(path)) return;
            Clipboard.SetText(path);
        }

        private void tsmiListFiles_Click(object sender, EventArgs e)
        {
            var node = tree.SelectedNode;
            if (!Directory.Exists(node?.FileSystemPath())) return;
            // Listing is allowed for a folder without its own data files only when the SubFolders
            // setting is on.
            if (!(node.HasDataFiles() || Properties.Settings.Default.SubFolders)) return;
            OnNodeSelected(new TreeViewEventArgs(node));
        }

        private void tsmiLoadMethod_Click(object sender, EventArgs e)
        {
            var node = tree.SelectedNode;
            if (node == null) return;
            if (!node.IsMethod()) return;
            OnNodeSelected(new TreeViewEventArgs(node));
        }

        private void menuContext_Opening(object sender, CancelEventArgs e)
        {
            // The two fonts are made at the first opening and kept for the next ones.
            var fontRegular = _fontRegular ??= new Font(tsmiListDataFiles.Font, FontStyle.Regular);
            var fontBold = _fontBold ??= new Font(tsmiListDataFiles.Font, FontStyle.Bold);
            // Every entry is reset to regular first, so the bold mark from an earlier opening does
            // not carry over.
            menuContext.Items.Cast<ToolStripItem>().ForEach(i => i.Font = fontRegular);
            var node = tree.SelectedNode;
            if (!Directory.Exists(node?.FileSystemPath())) return;
            ToolStripMenuItem defaultAction = null;
            if (node.HasDataFiles()) defaultAction = tsmiListDataFiles;
            else if (node.IsMethod()) defaultAction = tsmiLoadMethod;
            else if (node.IsExpanded) defaultAction = tsmiCollapse;
            else if (node.HasNonDataFileFolders()) defaultAction = tsmiExpand;
            if (defaultAction != null) defaultAction.Font = fontBold;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true stops these keys from reaching the tree's own handling.
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                PerformContextualDefaultAction();
                return true;
            }
            if (keyData == Keys.Tab)
            {
                // Tab performs the default action until something has been selected once; after
                // that it moves focus to the main form's data grid.
                if (_selectCount == 0)
                    PerformContextualDefaultAction();
                else
                    FormMain.Instance.FocusDataGrid();

                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
