/*
 * A WinForms settings panel that edits values held in Properties.Settings.Default. The sub-folder,
 * auto-read, auto-correlate and minimize check boxes, the export path, the correlation window and
 * the sort combo are data-bound with OnPropertyChanged, so edits go straight into the settings
 * object. The five decimal-format combos are not bound: the Load handler copies the settings into
 * them, and each SelectedIndexChanged handler writes its value back. The buttons and some changes
 * call FormMain.Instance to copy, save or load column settings and then refresh the shown data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataBrowser
{
    public class AppSettings : UserControl
    {
        /// <summary>
        /// Container for designer-created components; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Bound to the CorrelationWindow setting; its range and step are set in
        /// InitializeComponent inside BeginInit/EndInit.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nupCorrelationWindow;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbCorrelate;
        private System.Windows.Forms.CheckBox cbReadCompounds;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbLimsPath;
        private System.Windows.Forms.Button btSelectLimsPath;
        private System.Windows.Forms.FolderBrowserDialog fbdLimsPath;
        private FolderBrowserDialog folderBrowserDialog1;
        private CheckBox cbRecurseFolders;
        private Button btCopyColumnFromReviewToExport;
        private GroupBox gbColumnSettings;
        private Button btSaveColumnSettingsToMethod;
        private CheckBox cbLoadAndSaveColumnSettingsFromMethod;
        private TextBox tbMethod;
        private Label label4;
        private Button btLoadColumnSettingsFromMethod;
        private Label label5;
        private GroupBox gbFormat;
        private Label label8;
        private ComboBox cbFormatAmount;
        private ComboBox cbFormatHeight;
        private Label label7;
        private ComboBox cbFormatArea;
        private Label label6;
        private ComboBox cbFormatRt;
        private CheckBox cbMinimizedChemStationCalculation;
        private Label label9;
        private ComboBox lbSortCompounds;
        private Label label10;
        private ComboBox cbFormatR2;

        public AppSettings()
        {
            InitializeComponent();
            // The method file name is read once, at construction; nothing in this class refreshes
            // the read-only box later.
            tbMethod.Text = ChemStationMultitechnique.GetMethodFileName();
        }

        private void btSelectLimsPath_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current path; on cancel the text box and its bound LimsPath
            // setting stay unchanged.
            fbdLimsPath.SelectedPath = tbLimsPath.Text;
            if (fbdLimsPath.ShowDialog(FormMain.Instance) != DialogResult.OK)
                return;
            tbLimsPath.Text = fbdLimsPath.SelectedPath;
        }


        private void btCopyColumnFromReviewToExport_Click(object sender, EventArgs e)
        {
            // The user must confirm with OK, because copying replaces the Export table's column
            // settings.
            if (MessageBox.Show(FormMain.Instance, "Copy the column settings from the Review to the Export table?", this.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            FormMain.Instance.CopyColumnFromReviewToExport();
            // Refreshes the data so the copied column settings show at once.
            FormMain.Instance.UpdateData();
        }

        private void cbLoadAndSaveColumnSettingsFromMethod_CheckedChanged(object sender, EventArgs e)
        {
            FormMain.Instance.UpdateData();
        }

        private void btSaveColumnSettingsToMethod_Click(object sender, EventArgs e)
        {
            FormMain.Instance.SaveColumnOrder(true);
        }

        private void btLoadColumnSettingsFromMethod_Click(object sender, EventArgs e)
        {
            FormMain.Instance.LoadColumnOrderFromMethod();
        }

        private void AppSettings_Load(object sender, EventArgs e)
        {
            // Setting SelectedIndex raises SelectedIndexChanged, which writes the same value back.
            // Each combo has seven items, so a stored value outside -1 to 6 makes the setter
            // throw.
            cbFormatArea.SelectedIndex = DataBrowser.Properties.Settings.Default.AreaDecimal;
            cbFormatHeight.SelectedIndex = DataBrowser.Properties.Settings.Default.HeightDecimal;
            cbFormatAmount.SelectedIndex = DataBrowser.Properties.Settings.Default.AmountDecimal;
            cbFormatRt.SelectedIndex = DataBrowser.Properties.Settings.Default.RtDecimal;
            cbFormatR2.SelectedIndex = DataBrowser.Properties.Settings.Default.R2Decimal;

        }

        private void cbFormatRt_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The items are "0" to "6" in order, so the index equals the number of decimals;
            // choosing "3" stores 3.
            DataBrowser.Properties.Settings.Default.RtDecimal = cbFormatRt.SelectedIndex;
        }

        private void cbFormatAmount_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBrowser.Properties.Settings.Default.AmountDecimal = cbFormatAmount.SelectedIndex;
        }

        private void cbFormatHeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBrowser.Properties.Settings.Default.HeightDecimal = cbFormatHeight.SelectedIndex;
        }

        private void cbFormatArea_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBrowser.Properties.Settings.Default.AreaDecimal = cbFormatArea.SelectedIndex;
        }

        private void lbSortCompounds_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo's Text is bound to SortCompounds, so the refresh can use the newly chosen
            // order.
            FormMain.Instance.UpdateData();
        }

        private void cbFormatR2_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBrowser.Properties.Settings.Default.R2Decimal = cbFormatR2.SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are built and then resumed once.
        /// BeginInit/EndInit let the numeric box take its Minimum, Maximum and bound Value without
        /// a range check in between.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btSelectLimsPath = new System.Windows.Forms.Button();
            this.fbdLimsPath = new System.Windows.Forms.FolderBrowserDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btCopyColumnFromReviewToExport = new System.Windows.Forms.Button();
            this.gbColumnSettings = new System.Windows.Forms.GroupBox();
            this.lbSortCompounds = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.btLoadColumnSettingsFromMethod = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.tbMethod = new System.Windows.Forms.TextBox();
            this.cbLoadAndSaveColumnSettingsFromMethod = new System.Windows.Forms.CheckBox();
            this.btSaveColumnSettingsToMethod = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.gbFormat = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbFormatR2 = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbFormatAmount = new System.Windows.Forms.ComboBox();
            this.cbFormatHeight = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbFormatArea = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbFormatRt = new System.Windows.Forms.ComboBox();
            this.cbMinimizedChemStationCalculation = new System.Windows.Forms.CheckBox();
            this.cbRecurseFolders = new System.Windows.Forms.CheckBox();
            this.tbLimsPath = new System.Windows.Forms.TextBox();
            this.cbCorrelate = new System.Windows.Forms.CheckBox();
            this.cbReadCompounds = new System.Windows.Forms.CheckBox();
            this.nupCorrelationWindow = new System.Windows.Forms.NumericUpDown();
            this.gbColumnSettings.SuspendLayout();
            this.gbFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupCorrelationWindow)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(179, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "min";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "RT correlation";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Export path";
            // 
            // btSelectLimsPath
            // 
            this.btSelectLimsPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSelectLimsPath.Location = new System.Drawing.Point(382, 109);
            this.btSelectLimsPath.Name = "btSelectLimsPath";
            this.btSelectLimsPath.Size = new System.Drawing.Size(29, 22);
            this.btSelectLimsPath.TabIndex = 13;
            this.btSelectLimsPath.Text = "...";
            this.btSelectLimsPath.UseVisualStyleBackColor = true;
            this.btSelectLimsPath.Click += new System.EventHandler(this.btSelectLimsPath_Click);
            // 
            // fbdLimsPath
            // 
            this.fbdLimsPath.Description = "Select LIMS export folder";
            // 
            // btCopyColumnFromReviewToExport
            // 
            this.btCopyColumnFromReviewToExport.Location = new System.Drawing.Point(6, 42);
            this.btCopyColumnFromReviewToExport.Name = "btCopyColumnFromReviewToExport";
            this.btCopyColumnFromReviewToExport.Size = new System.Drawing.Size(145, 23);
            this.btCopyColumnFromReviewToExport.TabIndex = 17;
            this.btCopyColumnFromReviewToExport.Text = "Copy Review to Export";
            this.btCopyColumnFromReviewToExport.UseVisualStyleBackColor = true;
            this.btCopyColumnFromReviewToExport.Click += new System.EventHandler(this.btCopyColumnFromReviewToExport_Click);
            // 
            // gbColumnSettings
            // 
            this.gbColumnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbColumnSettings.Controls.Add(this.lbSortCompounds);
            this.gbColumnSettings.Controls.Add(this.label9);
            this.gbColumnSettings.Controls.Add(this.btLoadColumnSettingsFromMethod);
            this.gbColumnSettings.Controls.Add(this.label4);
            this.gbColumnSettings.Controls.Add(this.tbMethod);
            this.gbColumnSettings.Controls.Add(this.cbLoadAndSaveColumnSettingsFromMethod);
            this.gbColumnSettings.Controls.Add(this.btSaveColumnSettingsToMethod);
            this.gbColumnSettings.Controls.Add(this.btCopyColumnFromReviewToExport);
            this.gbColumnSettings.Location = new System.Drawing.Point(3, 148);
            this.gbColumnSettings.Name = "gbColumnSettings";
            this.gbColumnSettings.Size = new System.Drawing.Size(408, 191);
            this.gbColumnSettings.TabIndex = 19;
            this.gbColumnSettings.TabStop = false;
            this.gbColumnSettings.Text = "Column settings";
            // 
            // lbSortCompounds
            // 
            this.lbSortCompounds.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSortCompounds.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::DataBrowser.Properties.Settings.Default, "SortCompounds", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lbSortCompounds.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lbSortCompounds.FormattingEnabled = true;
            this.lbSortCompounds.Items.AddRange(new object[] {
            "Name",
            "RT",
            "Signal,RT",
            "Signal,Name",
            "TCD3,TCD2,RT"});
            this.lbSortCompounds.Location = new System.Drawing.Point(90, 15);
            this.lbSortCompounds.Name = "lbSortCompounds";
            this.lbSortCompounds.Size = new System.Drawing.Size(312, 21);
            this.lbSortCompounds.TabIndex = 25;
            this.lbSortCompounds.Text = global::DataBrowser.Properties.Settings.Default.SortCompounds;
            this.lbSortCompounds.SelectedIndexChanged += new System.EventHandler(this.lbSortCompounds_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 18);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(84, 13);
            this.label9.TabIndex = 24;
            this.label9.Text = "Sort compounds";
            // 
            // btLoadColumnSettingsFromMethod
            // 
            this.btLoadColumnSettingsFromMethod.Location = new System.Drawing.Point(109, 139);
            this.btLoadColumnSettingsFromMethod.Name = "btLoadColumnSettingsFromMethod";
            this.btLoadColumnSettingsFromMethod.Size = new System.Drawing.Size(101, 23);
            this.btLoadColumnSettingsFromMethod.TabIndex = 22;
            this.btLoadColumnSettingsFromMethod.Text = "Load from method";
            this.btLoadColumnSettingsFromMethod.UseVisualStyleBackColor = true;
            this.btLoadColumnSettingsFromMethod.Click += new System.EventHandler(this.btLoadColumnSettingsFromMethod_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 21;
            this.label4.Text = "Method";
            // 
            // tbMethod
            // 
            this.tbMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMethod.Location = new System.Drawing.Point(6, 84);
            this.tbMethod.Multiline = true;
            this.tbMethod.Name = "tbMethod";
            this.tbMethod.ReadOnly = true;
            this.tbMethod.Size = new System.Drawing.Size(396, 49);
            this.tbMethod.TabIndex = 20;
            // 
            // cbLoadAndSaveColumnSettingsFromMethod
            // 
            this.cbLoadAndSaveColumnSettingsFromMethod.AutoSize = true;
            this.cbLoadAndSaveColumnSettingsFromMethod.Checked = global::DataBrowser.Properties.Settings.Default.LoadAndSaveColumnSettingsFromMethod;
            this.cbLoadAndSaveColumnSettingsFromMethod.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::DataBrowser.Properties.Settings.Default, "LoadAndSaveColumnSettingsFromMethod", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbLoadAndSaveColumnSettingsFromMethod.Location = new System.Drawing.Point(6, 168);
            this.cbLoadAndSaveColumnSettingsFromMethod.Name = "cbLoadAndSaveColumnSettingsFromMethod";
            this.cbLoadAndSaveColumnSettingsFromMethod.Size = new System.Drawing.Size(159, 17);
            this.cbLoadAndSaveColumnSettingsFromMethod.TabIndex = 19;
            this.cbLoadAndSaveColumnSettingsFromMethod.Text = "Load from Method at startup";
            this.cbLoadAndSaveColumnSettingsFromMethod.UseVisualStyleBackColor = true;
            this.cbLoadAndSaveColumnSettingsFromMethod.CheckedChanged += new System.EventHandler(this.cbLoadAndSaveColumnSettingsFromMethod_CheckedChanged);
            // 
            // btSaveColumnSettingsToMethod
            // 
            this.btSaveColumnSettingsToMethod.Location = new System.Drawing.Point(6, 139);
            this.btSaveColumnSettingsToMethod.Name = "btSaveColumnSettingsToMethod";
            this.btSaveColumnSettingsToMethod.Size = new System.Drawing.Size(97, 23);
            this.btSaveColumnSettingsToMethod.TabIndex = 18;
            this.btSaveColumnSettingsToMethod.Text = "Save to method";
            this.btSaveColumnSettingsToMethod.UseVisualStyleBackColor = true;
            this.btSaveColumnSettingsToMethod.Click += new System.EventHandler(this.btSaveColumnSettingsToMethod_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(22, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "RT";
            // 
            // gbFormat
            // 
            this.gbFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFormat.Controls.Add(this.label10);
            this.gbFormat.Controls.Add(this.cbFormatR2);
            this.gbFormat.Controls.Add(this.label8);
            this.gbFormat.Controls.Add(this.cbFormatAmount);
            this.gbFormat.Controls.Add(this.cbFormatHeight);
            this.gbFormat.Controls.Add(this.label7);
            this.gbFormat.Controls.Add(this.cbFormatArea);
            this.gbFormat.Controls.Add(this.label6);
            this.gbFormat.Controls.Add(this.cbFormatRt);
            this.gbFormat.Controls.Add(this.label5);
            this.gbFormat.Location = new System.Drawing.Point(3, 345);
            this.gbFormat.Name = "gbFormat";
            this.gbFormat.Size = new System.Drawing.Size(408, 78);
            this.gbFormat.TabIndex = 22;
            this.gbFormat.TabStop = false;
            this.gbFormat.Text = "Number format (decimals)";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(236, 22);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(21, 13);
            this.label10.TabIndex = 28;
            this.label10.Text = "R2";
            // 
            // cbFormatR2
            // 
            this.cbFormatR2.FormattingEnabled = true;
            this.cbFormatR2.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.cbFormatR2.Location = new System.Drawing.Point(263, 19);
            this.cbFormatR2.Name = "cbFormatR2";
            this.cbFormatR2.Size = new System.Drawing.Size(46, 21);
            this.cbFormatR2.TabIndex = 29;
            this.cbFormatR2.SelectedIndexChanged += new System.EventHandler(this.cbFormatR2_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(121, 22);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 13);
            this.label8.TabIndex = 26;
            this.label8.Text = "Amount";
            // 
            // cbFormatAmount
            // 
            this.cbFormatAmount.FormattingEnabled = true;
            this.cbFormatAmount.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.cbFormatAmount.Location = new System.Drawing.Point(170, 19);
            this.cbFormatAmount.Name = "cbFormatAmount";
            this.cbFormatAmount.Size = new System.Drawing.Size(46, 21);
            this.cbFormatAmount.TabIndex = 27;
            this.cbFormatAmount.SelectedIndexChanged += new System.EventHandler(this.cbFormatAmount_SelectedIndexChanged);
            // 
            // cbFormatHeight
            // 
            this.cbFormatHeight.FormattingEnabled = true;
            this.cbFormatHeight.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.cbFormatHeight.Location = new System.Drawing.Point(57, 46);
            this.cbFormatHeight.Name = "cbFormatHeight";
            this.cbFormatHeight.Size = new System.Drawing.Size(46, 21);
            this.cbFormatHeight.TabIndex = 25;
            this.cbFormatHeight.SelectedIndexChanged += new System.EventHandler(this.cbFormatHeight_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 49);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 13);
            this.label7.TabIndex = 24;
            this.label7.Text = "Height";
            // 
            // cbFormatArea
            // 
            this.cbFormatArea.FormattingEnabled = true;
            this.cbFormatArea.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.cbFormatArea.Location = new System.Drawing.Point(170, 46);
            this.cbFormatArea.Name = "cbFormatArea";
            this.cbFormatArea.Size = new System.Drawing.Size(46, 21);
            this.cbFormatArea.TabIndex = 23;
            this.cbFormatArea.SelectedIndexChanged += new System.EventHandler(this.cbFormatArea_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(121, 49);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 13);
            this.label6.TabIndex = 22;
            this.label6.Text = "Area";
            // 
            // cbFormatRt
            // 
            this.cbFormatRt.FormattingEnabled = true;
            this.cbFormatRt.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.cbFormatRt.Location = new System.Drawing.Point(57, 19);
            this.cbFormatRt.Name = "cbFormatRt";
            this.cbFormatRt.Size = new System.Drawing.Size(46, 21);
            this.cbFormatRt.TabIndex = 21;
            this.cbFormatRt.SelectedIndexChanged += new System.EventHandler(this.cbFormatRt_SelectedIndexChanged);
            // 
            // cbMinimizedChemStationCalculation
            // 
            this.cbMinimizedChemStationCalculation.AutoSize = true;
            this.cbMinimizedChemStationCalculation.Checked = global::DataBrowser.Properties.Settings.Default.MinimizedChemStationCalculation;
            this.cbMinimizedChemStationCalculation.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::DataBrowser.Properties.Settings.Default, "MinimizedChemStationCalculation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbMinimizedChemStationCalculation.Location = new System.Drawing.Point(3, 429);
            this.cbMinimizedChemStationCalculation.Name = "cbMinimizedChemStationCalculation";
            this.cbMinimizedChemStationCalculation.Size = new System.Drawing.Size(188, 17);
            this.cbMinimizedChemStationCalculation.TabIndex = 23;
            this.cbMinimizedChemStationCalculation.Text = "Minimize during Calculation (faster)";
            this.cbMinimizedChemStationCalculation.UseVisualStyleBackColor = true;
            // 
            // cbRecurseFolders
            // 
            this.cbRecurseFolders.AutoSize = true;
            this.cbRecurseFolders.Checked = global::DataBrowser.Properties.Settings.Default.SubFolders;
            this.cbRecurseFolders.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::DataBrowser.Properties.Settings.Default, "SubFolders", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRecurseFolders.Location = new System.Drawing.Point(3, 3);
            this.cbRecurseFolders.Name = "cbRecurseFolders";
            this.cbRecurseFolders.Size = new System.Drawing.Size(79, 17);
            this.cbRecurseFolders.TabIndex = 15;
            this.cbRecurseFolders.Text = "Sub folders";
            this.cbRecurseFolders.UseVisualStyleBackColor = true;
            // 
            // tbLimsPath
            // 
            this.tbLimsPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLimsPath.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::DataBrowser.Properties.Settings.Default, "LimsPath", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbLimsPath.Location = new System.Drawing.Point(3, 110);
            this.tbLimsPath.Name = "tbLimsPath";
            this.tbLimsPath.ReadOnly = true;
            this.tbLimsPath.Size = new System.Drawing.Size(379, 20);
            this.tbLimsPath.TabIndex = 12;
            this.tbLimsPath.Text = global::DataBrowser.Properties.Settings.Default.LimsPath;
            // 
            // cbCorrelate
            // 
            this.cbCorrelate.AutoSize = true;
            this.cbCorrelate.Checked = global::DataBrowser.Properties.Settings.Default.AutoCorrelatePeaks;
            this.cbCorrelate.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::DataBrowser.Properties.Settings.Default, "AutoCorrelatePeaks", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbCorrelate.Location = new System.Drawing.Point(3, 49);
            this.cbCorrelate.Name = "cbCorrelate";
            this.cbCorrelate.Size = new System.Drawing.Size(124, 17);
            this.cbCorrelate.TabIndex = 10;
            this.cbCorrelate.Text = "Auto correlate peaks";
            this.cbCorrelate.UseVisualStyleBackColor = true;
            // 
            // cbReadCompounds
            // 
            this.cbReadCompounds.AutoSize = true;
            this.cbReadCompounds.Checked = global::DataBrowser.Properties.Settings.Default.AutoReadCompounds;
            this.cbReadCompounds.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::DataBrowser.Properties.Settings.Default, "AutoReadCompounds", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbReadCompounds.Location = new System.Drawing.Point(3, 26);
            this.cbReadCompounds.Name = "cbReadCompounds";
            this.cbReadCompounds.Size = new System.Drawing.Size(130, 17);
            this.cbReadCompounds.TabIndex = 9;
            this.cbReadCompounds.Text = "Auto read compounds";
            this.cbReadCompounds.UseVisualStyleBackColor = true;
            // 
            // nupCorrelationWindow
            // 
            this.nupCorrelationWindow.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::DataBrowser.Properties.Settings.Default, "CorrelationWindow", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.nupCorrelationWindow.DecimalPlaces = 3;
            this.nupCorrelationWindow.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.nupCorrelationWindow.Location = new System.Drawing.Point(80, 69);
            this.nupCorrelationWindow.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.nupCorrelationWindow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.nupCorrelationWindow.Name = "nupCorrelationWindow";
            this.nupCorrelationWindow.Size = new System.Drawing.Size(93, 20);
            this.nupCorrelationWindow.TabIndex = 7;
            this.nupCorrelationWindow.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupCorrelationWindow.Value = global::DataBrowser.Properties.Settings.Default.CorrelationWindow;
            // 
            // AppSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbMinimizedChemStationCalculation);
            this.Controls.Add(this.gbFormat);
            this.Controls.Add(this.gbColumnSettings);
            this.Controls.Add(this.cbRecurseFolders);
            this.Controls.Add(this.btSelectLimsPath);
            this.Controls.Add(this.tbLimsPath);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbCorrelate);
            this.Controls.Add(this.cbReadCompounds);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nupCorrelationWindow);
            this.Controls.Add(this.label1);
            this.Name = "AppSettings";
            this.Size = new System.Drawing.Size(415, 807);
            this.Load += new System.EventHandler(this.AppSettings_Load);
            this.gbColumnSettings.ResumeLayout(false);
            this.gbColumnSettings.PerformLayout();
            this.gbFormat.ResumeLayout(false);
            this.gbFormat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupCorrelationWindow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
