namespace DataBrowser
{
    partial class DataFileGrid
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grid = new TenTec.Windows.iGridLib.iGrid();
            this.menuSamples = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dataAnalysisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.overlayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calculateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.rejectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCut = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fillDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.removeFromListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.exploreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToLIMSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuColumns = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiHide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFrozen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSample = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCompound = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCompoundGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPeakSumming = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPeak = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.exportSelectedRowsToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.menuSamples.SuspendLayout();
            this.menuColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BorderStyle = (TenTec.Windows.iGridLib.iGBorderStyle)2;
            this.grid.ContextMenuStrip = this.menuSamples;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.HighlightSelCells = false;
            this.grid.LayoutObject.Flags = (TenTec.Windows.iGridLib.iGLayoutFlags)116;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.RowTextCol.DefaultCellValue = "12";
            this.grid.SelCellsBackColor = System.Drawing.Color.SkyBlue;
            this.grid.SelectionMode = (TenTec.Windows.iGridLib.iGSelectionMode)3;
            this.grid.Size = new System.Drawing.Size(1087, 400);
            this.grid.TabIndex = 3;
            this.grid.ColOrderChanged += new TenTec.Windows.iGridLib.iGColOrderChangedEventHandler(this.grid_ColOrderChanged);
            this.grid.CellDynamicFormatting += new TenTec.Windows.iGridLib.iGCellDynamicFormattingEventHandler(this.grid_CellDynamicFormatting);
            this.grid.RequestEdit += new TenTec.Windows.iGridLib.iGRequestEditEventHandler(this.grid_RequestEdit);
            this.grid.BeforeCommitEdit += new TenTec.Windows.iGridLib.iGBeforeCommitEditEventHandler(this.grid_BeforeCommitEdit);
            this.grid.ColHdrMouseDown += new TenTec.Windows.iGridLib.iGColHdrMouseDownEventHandler(this.grid_ColHdrMouseDown);
            this.grid.ColHdrMouseMove += new TenTec.Windows.iGridLib.iGColHdrMouseMoveEventHandler(this.grid_ColHdrMouseMove);
            this.grid.ColHdrDragging += new TenTec.Windows.iGridLib.iGColHdrEndDragEventHandler(this.grid_ColHdrDragging);
            this.grid.CellMouseDown += new TenTec.Windows.iGridLib.iGCellMouseDownEventHandler(this.grid_CellMouseDown);
            this.grid.CellDoubleClick += new TenTec.Windows.iGridLib.iGCellDoubleClickEventHandler(this.grid_CellDoubleClick);
            this.grid.CellMouseMove += new TenTec.Windows.iGridLib.iGCellMouseMoveEventHandler(this.grid_CellMouseMove);
            this.grid.SelectionChanged += new System.EventHandler(this.grid_SelectionChanged);
            this.grid.CellDynamicContents += new TenTec.Windows.iGridLib.iGCellDynamicContentsEventHandler(this.grid_CellDynamicContents);
            this.grid.CustomSort += new TenTec.Windows.iGridLib.iGCustomSortEventHandler(this.grid_CustomSort);
            this.grid.BeforeContentsSorted += new System.EventHandler(this.grid_BeforeContentsSorted);
            this.grid.AfterContentsSorted += new System.EventHandler(this.grid_AfterContentsSorted);
            this.grid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grid_PreviewKeyDown);
            // 
            // menuSamples
            // 
            this.menuSamples.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dataAnalysisToolStripMenuItem,
            this.overlayToolStripMenuItem,
            this.calculateToolStripMenuItem,
            this.toolStripMenuItem3,
            this.rejectToolStripMenuItem,
            this.toolStripMenuItem4,
            this.tsmiCut,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.fillDownToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripMenuItem6,
            this.removeFromListToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exploreToolStripMenuItem,
            this.toolStripMenuItem2,
            this.exportToLIMSToolStripMenuItem,
            this.exportToExcelToolStripMenuItem,
            this.exportSelectedRowsToExcelToolStripMenuItem});
            this.menuSamples.Name = "menu";
            this.menuSamples.Size = new System.Drawing.Size(299, 386);
            this.menuSamples.Opening += new System.ComponentModel.CancelEventHandler(this.menuSamples_Opening);
            // 
            // dataAnalysisToolStripMenuItem
            // 
            this.dataAnalysisToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.dataAnalysisToolStripMenuItem.Name = "dataAnalysisToolStripMenuItem";
            this.dataAnalysisToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.dataAnalysisToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.dataAnalysisToolStripMenuItem.Text = "&Load signal";
            this.dataAnalysisToolStripMenuItem.Click += new System.EventHandler(this.dataAnalysisToolStripMenuItem_Click);
            // 
            // overlayToolStripMenuItem
            // 
            this.overlayToolStripMenuItem.Name = "overlayToolStripMenuItem";
            this.overlayToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.O)));
            this.overlayToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.overlayToolStripMenuItem.Text = "&Overlay signal";
            this.overlayToolStripMenuItem.Click += new System.EventHandler(this.overlayToolStripMenuItem_Click);
            // 
            // calculateToolStripMenuItem
            // 
            this.calculateToolStripMenuItem.Name = "calculateToolStripMenuItem";
            this.calculateToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Q)));
            this.calculateToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.calculateToolStripMenuItem.Text = "&Calculate";
            this.calculateToolStripMenuItem.Click += new System.EventHandler(this.calculateToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(295, 6);
            // 
            // rejectToolStripMenuItem
            // 
            this.rejectToolStripMenuItem.Name = "rejectToolStripMenuItem";
            this.rejectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.rejectToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.rejectToolStripMenuItem.Text = "&Reject";
            this.rejectToolStripMenuItem.Click += new System.EventHandler(this.rejectToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(295, 6);
            // 
            // tsmiCut
            // 
            this.tsmiCut.Name = "tsmiCut";
            this.tsmiCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.tsmiCut.Size = new System.Drawing.Size(298, 22);
            this.tsmiCut.Text = "Cut";
            this.tsmiCut.Click += new System.EventHandler(this.tsmiCut_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // fillDownToolStripMenuItem
            // 
            this.fillDownToolStripMenuItem.Name = "fillDownToolStripMenuItem";
            this.fillDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.fillDownToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.fillDownToolStripMenuItem.Text = "&Fill down";
            this.fillDownToolStripMenuItem.Click += new System.EventHandler(this.fillDownToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.selectAllToolStripMenuItem.Text = "Select &all";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(295, 6);
            // 
            // removeFromListToolStripMenuItem
            // 
            this.removeFromListToolStripMenuItem.Name = "removeFromListToolStripMenuItem";
            this.removeFromListToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.X)));
            this.removeFromListToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.removeFromListToolStripMenuItem.Text = "Remove from list";
            this.removeFromListToolStripMenuItem.Click += new System.EventHandler(this.removeFromListToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(295, 6);
            // 
            // exploreToolStripMenuItem
            // 
            this.exploreToolStripMenuItem.Name = "exploreToolStripMenuItem";
            this.exploreToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.exploreToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.exploreToolStripMenuItem.Text = "Ex&plore";
            this.exploreToolStripMenuItem.Click += new System.EventHandler(this.exploreToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(295, 6);
            // 
            // exportToLIMSToolStripMenuItem
            // 
            this.exportToLIMSToolStripMenuItem.Name = "exportToLIMSToolStripMenuItem";
            this.exportToLIMSToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.exportToLIMSToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.exportToLIMSToolStripMenuItem.Text = "Export to &LIMS";
            this.exportToLIMSToolStripMenuItem.Click += new System.EventHandler(this.exportToLIMSToolStripMenuItem_Click);
            // 
            // exportToExcelToolStripMenuItem
            // 
            this.exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
            this.exportToExcelToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.exportToExcelToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.exportToExcelToolStripMenuItem.Text = "Export to &Excel";
            this.exportToExcelToolStripMenuItem.Click += new System.EventHandler(this.exportToExcelToolStripMenuItem_Click);
            // 
            // menuColumns
            // 
            this.menuColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiHide,
            this.tsmiFrozen,
            this.toolStripMenuItem5,
            this.tsmiSample,
            this.tsmiCompound,
            this.tsmiCompoundGroup,
            this.tsmiPeakSumming,
            this.tsmiPeak});
            this.menuColumns.Name = "menu";
            this.menuColumns.Size = new System.Drawing.Size(171, 164);
            this.menuColumns.Opening += new System.ComponentModel.CancelEventHandler(this.menuColumns_Opening);
            // 
            // tsmiHide
            // 
            this.tsmiHide.Name = "tsmiHide";
            this.tsmiHide.Size = new System.Drawing.Size(170, 22);
            this.tsmiHide.Text = "Hide";
            this.tsmiHide.Click += new System.EventHandler(this.tsmiHide_Click);
            // 
            // tsmiFrozen
            // 
            this.tsmiFrozen.Name = "tsmiFrozen";
            this.tsmiFrozen.Size = new System.Drawing.Size(170, 22);
            this.tsmiFrozen.Text = "Frozen";
            this.tsmiFrozen.Click += new System.EventHandler(this.tsmiFrozen_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(167, 6);
            // 
            // tsmiSample
            // 
            this.tsmiSample.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem7});
            this.tsmiSample.Name = "tsmiSample";
            this.tsmiSample.Size = new System.Drawing.Size(170, 22);
            this.tsmiSample.Tag = "S";
            this.tsmiSample.Text = "Sample";
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(80, 22);
            this.toolStripMenuItem7.Text = "1";
            // 
            // tsmiCompound
            // 
            this.tsmiCompound.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem8});
            this.tsmiCompound.Name = "tsmiCompound";
            this.tsmiCompound.Size = new System.Drawing.Size(170, 22);
            this.tsmiCompound.Tag = "C";
            this.tsmiCompound.Text = "Compound";
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(80, 22);
            this.toolStripMenuItem8.Text = "1";
            // 
            // tsmiCompoundGroup
            // 
            this.tsmiCompoundGroup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem9});
            this.tsmiCompoundGroup.Name = "tsmiCompoundGroup";
            this.tsmiCompoundGroup.Size = new System.Drawing.Size(170, 22);
            this.tsmiCompoundGroup.Tag = "G";
            this.tsmiCompoundGroup.Text = "Compound group";
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(80, 22);
            this.toolStripMenuItem9.Text = "1";
            // 
            // tsmiPeakSumming
            // 
            this.tsmiPeakSumming.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem10});
            this.tsmiPeakSumming.Name = "tsmiPeakSumming";
            this.tsmiPeakSumming.Size = new System.Drawing.Size(170, 22);
            this.tsmiPeakSumming.Tag = "P";
            this.tsmiPeakSumming.Text = "Peak summing";
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(80, 22);
            this.toolStripMenuItem10.Text = "1";
            // 
            // tsmiPeak
            // 
            this.tsmiPeak.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem11});
            this.tsmiPeak.Name = "tsmiPeak";
            this.tsmiPeak.Size = new System.Drawing.Size(170, 22);
            this.tsmiPeak.Tag = "U";
            this.tsmiPeak.Text = "Peak";
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(80, 22);
            this.toolStripMenuItem11.Text = "1";
            // 
            // exportSelectedRowsToExcelToolStripMenuItem
            // 
            this.exportSelectedRowsToExcelToolStripMenuItem.Name = "exportSelectedRowsToExcelToolStripMenuItem";
            this.exportSelectedRowsToExcelToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.E)));
            this.exportSelectedRowsToExcelToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.exportSelectedRowsToExcelToolStripMenuItem.Text = "Export selected rows to E&xcel";
            this.exportSelectedRowsToExcelToolStripMenuItem.Click += new System.EventHandler(this.exportSelectedRowsToExcelToolStripMenuItem_Click);
            // 
            // DataFileGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "DataFileGrid";
            this.Size = new System.Drawing.Size(1087, 400);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.menuSamples.ResumeLayout(false);
            this.menuColumns.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private TenTec.Windows.iGridLib.iGrid grid;
        private System.Windows.Forms.ContextMenuStrip menuColumns;
        private System.Windows.Forms.ToolStripMenuItem tsmiHide;
        private System.Windows.Forms.ToolStripMenuItem tsmiSample;
        private System.Windows.Forms.ContextMenuStrip menuSamples;
        private System.Windows.Forms.ToolStripMenuItem dataAnalysisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calculateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem rejectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exploreToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem exportToLIMSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToExcelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiCompound;
        private System.Windows.Forms.ToolStripMenuItem tsmiCompoundGroup;
        private System.Windows.Forms.ToolStripMenuItem tsmiPeakSumming;
        private System.Windows.Forms.ToolStripMenuItem tsmiPeak;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem overlayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiFrozen;
        private System.Windows.Forms.ToolStripMenuItem tsmiCut;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fillDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem removeFromListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportSelectedRowsToExcelToolStripMenuItem;
    }
}
