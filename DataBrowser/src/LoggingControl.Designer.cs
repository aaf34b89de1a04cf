namespace DataBrowser
{
    partial class LoggingControl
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

        private void InitializeComponent()
        {
            TenTec.Windows.iGridLib.iGColPattern timeColPattern = new TenTec.Windows.iGridLib.iGColPattern();
            TenTec.Windows.iGridLib.iGColPattern severityColPattern = new TenTec.Windows.iGridLib.iGColPattern();
            TenTec.Windows.iGridLib.iGColPattern methodColPattern = new TenTec.Windows.iGridLib.iGColPattern();
            TenTec.Windows.iGridLib.iGColPattern messageColPattern = new TenTec.Windows.iGridLib.iGColPattern();
            this.gridCol0CellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.gridCol0ColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.gridCol1CellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.gridCol1ColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.gridCol2CellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.gridCol2ColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.gridCol3CellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.gridCol3ColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.grid = new TenTec.Windows.iGridLib.iGrid();
            this.iGrid1DefaultCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.iGrid1DefaultColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // gridCol0CellStyle
            // 
            this.gridCol0CellStyle.ReadOnly = TenTec.Windows.iGridLib.iGBool.True;
            // 
            // gridCol1CellStyle
            // 
            this.gridCol1CellStyle.ReadOnly = TenTec.Windows.iGridLib.iGBool.True;
            // 
            // gridCol2CellStyle
            // 
            this.gridCol2CellStyle.ReadOnly = TenTec.Windows.iGridLib.iGBool.True;
            // 
            // gridCol3CellStyle
            // 
            this.gridCol3CellStyle.ReadOnly = TenTec.Windows.iGridLib.iGBool.True;
            // 
            // grid
            // 
            this.grid.BorderStyle = TenTec.Windows.iGridLib.iGBorderStyle.Simple;
            timeColPattern.CellStyle = this.gridCol0CellStyle;
            timeColPattern.ColHdrStyle = this.gridCol0ColHdrStyle;
            timeColPattern.Key = "Time";
            timeColPattern.MinWidth = 100;
            timeColPattern.SortOrder = TenTec.Windows.iGridLib.iGSortOrder.None;
            timeColPattern.Text = "Time";
            timeColPattern.Width = 100;
            severityColPattern.CellStyle = this.gridCol1CellStyle;
            severityColPattern.ColHdrStyle = this.gridCol1ColHdrStyle;
            severityColPattern.Key = "Severity";
            severityColPattern.MinWidth = 100;
            severityColPattern.SortOrder = TenTec.Windows.iGridLib.iGSortOrder.None;
            severityColPattern.Text = "Severity";
            severityColPattern.Width = 100;
            methodColPattern.CellStyle = this.gridCol2CellStyle;
            methodColPattern.ColHdrStyle = this.gridCol2ColHdrStyle;
            methodColPattern.Key = "Method";
            methodColPattern.MinWidth = 200;
            methodColPattern.SortOrder = TenTec.Windows.iGridLib.iGSortOrder.None;
            methodColPattern.Text = "Method";
            methodColPattern.Width = 200;
            messageColPattern.CellStyle = this.gridCol3CellStyle;
            messageColPattern.ColHdrStyle = this.gridCol3ColHdrStyle;
            messageColPattern.Key = "Message";
            messageColPattern.SortOrder = TenTec.Windows.iGridLib.iGSortOrder.None;
            messageColPattern.Text = "Message";
            messageColPattern.Width = 400;
            this.grid.Cols.AddRange(new TenTec.Windows.iGridLib.iGColPattern[] {
            timeColPattern,
            severityColPattern,
            methodColPattern,
            messageColPattern});
            this.grid.DefaultCol.CellStyle = this.iGrid1DefaultCellStyle;
            this.grid.DefaultCol.ColHdrStyle = this.iGrid1DefaultColHdrStyle;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Header.Height = 20;
            this.grid.HighlightSelCells = false;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.SelectionMode = TenTec.Windows.iGridLib.iGSelectionMode.MultiExtended;
            this.grid.Size = new System.Drawing.Size(832, 448);
            this.grid.TabIndex = 0;
            this.grid.CellDynamicFormatting += new TenTec.Windows.iGridLib.iGCellDynamicFormattingEventHandler(this.grid_CellDynamicFormatting);
            this.grid.CellDynamicContents += new TenTec.Windows.iGridLib.iGCellDynamicContentsEventHandler(this.grid_CellDynamicContents);
            this.grid.Paint += new System.Windows.Forms.PaintEventHandler(this.grid_Paint);
            // 
            // LoggingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "LoggingControl";
            this.Size = new System.Drawing.Size(832, 448);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        private TenTec.Windows.iGridLib.iGrid grid;
        private TenTec.Windows.iGridLib.iGCellStyle gridCol0CellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle gridCol0ColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle gridCol1CellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle gridCol1ColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle gridCol2CellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle gridCol2ColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle gridCol3CellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle gridCol3ColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle iGrid1DefaultCellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle iGrid1DefaultColHdrStyle;
    }
}
