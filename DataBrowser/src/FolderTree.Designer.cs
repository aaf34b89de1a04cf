using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataBrowser
{
    partial class FolderTree
    {
        private IContainer components;
        private TreeView tree;
        private ImageList imageList;
        private ContextMenuStrip menuContext;
        private ToolStripMenuItem tsmiListDataFiles;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem tsmiExplore;
        private ToolStripMenuItem tsmiLoadMethod;
        private ToolStripMenuItem tsmiCopy;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem tsmiExpand;
        private ToolStripMenuItem tsmiCollapse;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FolderTree));
            tree = new TreeView();
            menuContext = new ContextMenuStrip(components);
            tsmiListDataFiles = new ToolStripMenuItem();
            tsmiLoadMethod = new ToolStripMenuItem();
            toolStripMenuItem4 = new ToolStripSeparator();
            tsmiCopy = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            tsmiExplore = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripSeparator();
            tsmiExpand = new ToolStripMenuItem();
            tsmiCollapse = new ToolStripMenuItem();
            imageList = new ImageList(components);
            menuContext.SuspendLayout();
            SuspendLayout();
            // 
            // tree
            // 
            tree.ContextMenuStrip = menuContext;
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.ImageIndex = 0;
            tree.ImageList = imageList;
            tree.ItemHeight = 19;
            tree.Location = new Point(0, 0);
            tree.Name = "tree";
            tree.SelectedImageIndex = 0;
            tree.Size = new Size(404, 328);
            tree.StateImageList = imageList;
            tree.TabIndex = 0;
            tree.BeforeCollapse += tree_BeforeCollapse;
            tree.BeforeExpand += tree_BeforeExpand;
            tree.AfterExpand += Tree_AfterExpand;
            tree.NodeMouseDoubleClick += Tree_NodeMouseDoubleClick;
            tree.MouseDown += tree_MouseDown;
            // 
            // menuContext
            // 
            menuContext.Items.AddRange(new ToolStripItem[] {
                tsmiListDataFiles,
                tsmiLoadMethod,
                toolStripMenuItem4,
                tsmiCopy,
                toolStripMenuItem1,
                tsmiExplore,
                toolStripMenuItem2,
                tsmiExpand,
                tsmiCollapse});
            menuContext.Name = "menu";
            menuContext.Size = new Size(191, 154);
            menuContext.Opening += menuContext_Opening;
            // 
            // tsmiListDataFiles
            // 
            tsmiListDataFiles.Name = "tsmiListDataFiles";
            tsmiListDataFiles.ShortcutKeys = Keys.Control | Keys.D;
            tsmiListDataFiles.Size = new Size(190, 22);
            tsmiListDataFiles.Text = "List &data files";
            tsmiListDataFiles.Click += tsmiListFiles_Click;
            // 
            // tsmiLoadMethod
            // 
            tsmiLoadMethod.Name = "tsmiLoadMethod";
            tsmiLoadMethod.ShortcutKeys = Keys.Control | Keys.M;
            tsmiLoadMethod.Size = new Size(190, 22);
            tsmiLoadMethod.Text = "Load &method";
            tsmiLoadMethod.Click += tsmiLoadMethod_Click;
            // 
            // toolStripMenuItem4
            // 
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new Size(187, 6);
            // 
            // tsmiCopy
            // 
            tsmiCopy.Name = "tsmiCopy";
            tsmiCopy.ShortcutKeys = Keys.Control | Keys.C;
            tsmiCopy.Size = new Size(190, 22);
            tsmiCopy.Text = "&Copy path";
            tsmiCopy.Click += tsmiCopy_Click;
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(187, 6);
            // 
            // tsmiExplore
            // 
            tsmiExplore.Name = "tsmiExplore";
            tsmiExplore.ShortcutKeys = Keys.F3;
            tsmiExplore.Size = new Size(190, 22);
            tsmiExplore.Text = "Ex&plore";
            tsmiExplore.Click += tsmiExplore_Click;
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new Size(187, 6);
            // 
            // tsmiExpand
            // 
            tsmiExpand.Name = "tsmiExpand";
            tsmiExpand.ShortcutKeyDisplayString = "+";
            tsmiExpand.Size = new Size(190, 22);
            tsmiExpand.Text = "E&xpand";
            tsmiExpand.Click += tsmiExpand_Click;
            // 
            // tsmiCollapse
            // 
            tsmiCollapse.Name = "tsmiCollapse";
            tsmiCollapse.ShortcutKeyDisplayString = "-";
            tsmiCollapse.Size = new Size(190, 22);
            tsmiCollapse.Text = "C&ollapse";
            tsmiCollapse.Click += tsmiCollapse_Click;
            // 
            // imageList
            // 
            imageList.ImageStream = (ImageListStreamer)resources.GetObject("imageList.ImageStream");
            imageList.TransparentColor = Color.Transparent;
            imageList.Images.SetKeyName(0, "directory.ico");
            imageList.Images.SetKeyName(1, "sequence.ico");
            // 
            // FolderTree
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tree);
            Name = "FolderTree";
            Size = new Size(404, 328);
            menuContext.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
