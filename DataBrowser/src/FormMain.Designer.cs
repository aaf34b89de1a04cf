using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataBrowser.Properties;
using TenTec.Windows.iGridLib;

namespace DataBrowser
{
	partial class FormMain
	{
		private IContainer components;
		private Panel panelBottom;
		private iGCellStyle gridCol0CellStyle;
		private iGColHdrStyle gridCol0ColHdrStyle;
		private iGCellStyle gridCol1CellStyle;
		private iGColHdrStyle gridCol1ColHdrStyle;
		private Timer timerStartup;
		private TabControl tabsLeft;
		private TabPage tpTree;
		private FolderTree folderTree;
		private TabPage tpSettings;
		private TabControl tabsMain;
		private TabPage tpReview;
		private TabPage tpLogbook;
		private LoggingControl loggingControl1;
		private SplitContainer splitContainerMain;
		private Timer timerMonitor;
		private Button btRefresh;
		private ProgressBar progressBar;
		private Timer timerUpdateData;
		private Button btLoadData;
		private Button btCorrelatePeaks;
		private Button btExportToLims;
		private Button btExportToExcel;
		private Button btAbout;
		private Button btListDataFiles;
		private CheckBox cbReadCompounds;
		private CheckBox cbCorrelate;
		private CheckBox cbRecurseFolders;
		private TextBox tbFind;
		private Button btFind;
		private Button btFindClear;
		private TabPage tpExport;
		private AppSettings appSettings;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(FormMain));
			panelBottom = new Panel();
			btFindClear = new Button();
			tbFind = new TextBox();
			btFind = new Button();
			cbRecurseFolders = new CheckBox();
			cbCorrelate = new CheckBox();
			btListDataFiles = new Button();
			cbReadCompounds = new CheckBox();
			btAbout = new Button();
			btExportToLims = new Button();
			btExportToExcel = new Button();
			btCorrelatePeaks = new Button();
			btLoadData = new Button();
			progressBar = new ProgressBar();
			btRefresh = new Button();
			gridCol0CellStyle = new iGCellStyle(true);
			gridCol0ColHdrStyle = new iGColHdrStyle(true);
			gridCol1CellStyle = new iGCellStyle(true);
			gridCol1ColHdrStyle = new iGColHdrStyle(true);
			timerStartup = new Timer(components);
			timerMonitor = new Timer(components);
			timerUpdateData = new Timer(components);
			splitContainerMain = new SplitContainer();
			tabsLeft = new TabControl();
			tpTree = new TabPage();
			tpSettings = new TabPage();
			tabsMain = new TabControl();
			tpReview = new TabPage();
			tpExport = new TabPage();
			tpLogbook = new TabPage();
			folderTree = new FolderTree();
			loggingControl1 = new LoggingControl();
			appSettings = new AppSettings();
			panelBottom.SuspendLayout();
			((ISupportInitialize)splitContainerMain).BeginInit();
			splitContainerMain.Panel1.SuspendLayout();
			splitContainerMain.Panel2.SuspendLayout();
			splitContainerMain.SuspendLayout();
			tabsLeft.SuspendLayout();
			tpTree.SuspendLayout();
			tpSettings.SuspendLayout();
			tabsMain.SuspendLayout();
			tpLogbook.SuspendLayout();
			SuspendLayout();
			// 
			// panelBottom
			// 
			panelBottom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panelBottom.Controls.Add(btFindClear);
			panelBottom.Controls.Add(tbFind);
			panelBottom.Controls.Add(btFind);
			panelBottom.Controls.Add(cbRecurseFolders);
			panelBottom.Controls.Add(cbCorrelate);
			panelBottom.Controls.Add(btListDataFiles);
			panelBottom.Controls.Add(cbReadCompounds);
			panelBottom.Controls.Add(btAbout);
			panelBottom.Controls.Add(btExportToLims);
			panelBottom.Controls.Add(btExportToExcel);
			panelBottom.Controls.Add(btCorrelatePeaks);
			panelBottom.Controls.Add(btLoadData);
			panelBottom.Controls.Add(progressBar);
			panelBottom.Controls.Add(btRefresh);
			panelBottom.Dock = DockStyle.Bottom;
			panelBottom.Location = new Point(0, 444);
			panelBottom.Name = "panelBottom";
			panelBottom.Size = new Size(1377, 29);
			panelBottom.TabIndex = 3;
			// 
			// btFindClear
			// 
			btFindClear.Font = new Font("Lucida Console", 8F, FontStyle.Regular, GraphicsUnit.Point, 0);
			btFindClear.Location = new Point(941, 6);
			btFindClear.Name = "btFindClear";
			btFindClear.Size = new Size(17, 18);
			btFindClear.TabIndex = 17;
			btFindClear.Text = "X";
			btFindClear.UseVisualStyleBackColor = true;
			btFindClear.Click += btFindClear_Click;
			// 
			// tbFind
			// 
			tbFind.DataBindings.Add(new Binding("Text", Settings.Default, "FindText", true, DataSourceUpdateMode.OnPropertyChanged));
			tbFind.Location = new Point(781, 5);
			tbFind.Name = "tbFind";
			tbFind.Size = new Size(178, 20);
			tbFind.TabIndex = 16;
			tbFind.Text = Settings.Default.FindText;
			// 
			// btFind
			// 
			btFind.Location = new Point(965, 3);
			btFind.Name = "btFind";
			btFind.Size = new Size(56, 23);
			btFind.TabIndex = 15;
			btFind.Text = "Find";
			btFind.UseVisualStyleBackColor = true;
			btFind.Click += btFind_Click;
			// 
			// cbRecurseFolders
			// 
			cbRecurseFolders.AutoSize = true;
			cbRecurseFolders.Checked = Settings.Default.SubFolders;
			cbRecurseFolders.DataBindings.Add(new Binding("Checked", Settings.Default, "SubFolders", true, DataSourceUpdateMode.OnPropertyChanged));
			cbRecurseFolders.Location = new Point(360, 7);
			cbRecurseFolders.Name = "cbRecurseFolders";
			cbRecurseFolders.Size = new Size(79, 17);
			cbRecurseFolders.TabIndex = 14;
			cbRecurseFolders.Text = "Sub folders";
			cbRecurseFolders.UseVisualStyleBackColor = true;
			cbRecurseFolders.CheckedChanged += cbRecurseFolders_CheckedChanged;
			// 
			// cbCorrelate
			// 
			cbCorrelate.AutoSize = true;
			cbCorrelate.Checked = Settings.Default.AutoCorrelatePeaks;
			cbCorrelate.DataBindings.Add(new Binding("Checked", Settings.Default, "AutoCorrelatePeaks", true, DataSourceUpdateMode.OnPropertyChanged));
			cbCorrelate.Location = new Point(668, 8);
			cbCorrelate.Name = "cbCorrelate";
			cbCorrelate.Size = new Size(15, 14);
			cbCorrelate.TabIndex = 13;
			cbCorrelate.UseVisualStyleBackColor = true;
			cbCorrelate.CheckedChanged += cbCorrelate_CheckedChanged;
			// 
			// btListDataFiles
			// 
			btListDataFiles.Location = new Point(439, 3);
			btListDataFiles.Name = "btListDataFiles";
			btListDataFiles.Size = new Size(87, 23);
			btListDataFiles.TabIndex = 12;
			btListDataFiles.Text = "List data files";
			btListDataFiles.UseVisualStyleBackColor = true;
			btListDataFiles.Click += btListDataFiles_Click;
			// 
			// cbReadCompounds
			// 
			cbReadCompounds.AutoSize = true;
			cbReadCompounds.Checked = Settings.Default.AutoReadCompounds;
			cbReadCompounds.DataBindings.Add(new Binding("Checked", Settings.Default, "AutoReadCompounds", true, DataSourceUpdateMode.OnPropertyChanged));
			cbReadCompounds.Location = new Point(532, 8);
			cbReadCompounds.Name = "cbReadCompounds";
			cbReadCompounds.Size = new Size(15, 14);
			cbReadCompounds.TabIndex = 11;
			cbReadCompounds.UseVisualStyleBackColor = true;
			cbReadCompounds.CheckedChanged += cbReadCompounds_CheckedChanged;
			// 
			// btAbout
			// 
			btAbout.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btAbout.Location = new Point(1319, 3);
			btAbout.Name = "btAbout";
			btAbout.Size = new Size(55, 23);
			btAbout.TabIndex = 10;
			btAbout.Text = "About";
			btAbout.UseVisualStyleBackColor = true;
			btAbout.Click += btAbout_Click;
			// 
			// btExportToLims
			// 
			btExportToLims.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btExportToLims.Location = new Point(1222, 3);
			btExportToLims.Name = "btExportToLims";
			btExportToLims.Size = new Size(91, 23);
			btExportToLims.TabIndex = 9;
			btExportToLims.Text = "Export to LIMS";
			btExportToLims.UseVisualStyleBackColor = true;
			btExportToLims.Click += btExportToLims_Click;
			// 
			// btExportToExcel
			// 
			btExportToExcel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btExportToExcel.Location = new Point(1125, 3);
			btExportToExcel.Name = "btExportToExcel";
			btExportToExcel.Size = new Size(91, 23);
			btExportToExcel.TabIndex = 8;
			btExportToExcel.Text = "Export to Excel";
			btExportToExcel.UseVisualStyleBackColor = true;
			btExportToExcel.Click += btExportToExcel_Click;
			// 
			// btCorrelatePeaks
			// 
			btCorrelatePeaks.Location = new Point(684, 3);
			btCorrelatePeaks.Name = "btCorrelatePeaks";
			btCorrelatePeaks.Size = new Size(91, 23);
			btCorrelatePeaks.TabIndex = 7;
			btCorrelatePeaks.Text = "Correlate peaks";
			btCorrelatePeaks.UseVisualStyleBackColor = true;
			btCorrelatePeaks.Click += btCorrelatePeaks_Click;
			// 
			// btLoadData
			// 
			btLoadData.Location = new Point(548, 3);
			btLoadData.Name = "btLoadData";
			btLoadData.Size = new Size(114, 23);
			btLoadData.TabIndex = 6;
			btLoadData.Text = "Read compounds";
			btLoadData.UseVisualStyleBackColor = true;
			btLoadData.Click += btReadCompounds_Click;
			// 
			// progressBar
			// 
			progressBar.Location = new Point(85, 4);
			progressBar.Name = "progressBar";
			progressBar.Size = new Size(269, 21);
			progressBar.TabIndex = 5;
			// 
			// btRefresh
			// 
			btRefresh.Location = new Point(4, 3);
			btRefresh.Name = "btRefresh";
			btRefresh.Size = new Size(75, 23);
			btRefresh.TabIndex = 4;
			btRefresh.Text = "Refresh (F5)";
			btRefresh.UseVisualStyleBackColor = true;
			btRefresh.Click += BtRefresh_Click;
			// 
			// timerStartup
			// 
			timerStartup.Enabled = true;
			timerStartup.Tick += TimerStartup_Tick;
			// 
			// timerMonitor
			// 
			timerMonitor.Enabled = true;
			timerMonitor.Interval = 2000;
			timerMonitor.Tick += TimerMonitor_Tick;
			// 
			// timerUpdateData
			// 
			timerUpdateData.Enabled = true;
			timerUpdateData.Interval = 500;
			timerUpdateData.Tick += TimerUpdateData_Tick;
			// 
			// splitContainerMain
			// 
			splitContainerMain.DataBindings.Add(new Binding("SplitterDistance", Settings.Default, "TreeWidth", true, DataSourceUpdateMode.OnPropertyChanged));
			splitContainerMain.Dock = DockStyle.Fill;
			splitContainerMain.FixedPanel = FixedPanel.Panel1;
			splitContainerMain.Location = new Point(0, 0);
			splitContainerMain.Name = "splitContainerMain";
			splitContainerMain.Panel1.Controls.Add(tabsLeft);
			splitContainerMain.Panel2.Controls.Add(tabsMain);
			splitContainerMain.Size = new Size(1377, 444);
			splitContainerMain.SplitterDistance = Settings.Default.TreeWidth;
			splitContainerMain.TabIndex = 0;
			// 
			// tabsLeft
			// 
			tabsLeft.Controls.Add(tpTree);
			tabsLeft.Controls.Add(tpSettings);
			tabsLeft.Dock = DockStyle.Fill;
			tabsLeft.Location = new Point(0, 0);
			tabsLeft.Margin = new Padding(0);
			tabsLeft.Name = "tabsLeft";
			tabsLeft.SelectedIndex = 0;
			tabsLeft.Size = new Size(248, 444);
			tabsLeft.SizeMode = TabSizeMode.Fixed;
			tabsLeft.TabIndex = 0;
			// 
			// tpTree
			// 
			tpTree.Controls.Add(folderTree);
			tpTree.Location = new Point(4, 22);
			tpTree.Name = "tpTree";
			tpTree.Padding = new Padding(3);
			tpTree.Size = new Size(240, 418);
			tpTree.TabIndex = 0;
			tpTree.Text = "Folders";
			tpTree.UseVisualStyleBackColor = true;
			// 
			// tpSettings
			// 
			tpSettings.Controls.Add(appSettings);
			tpSettings.Location = new Point(4, 22);
			tpSettings.Name = "tpSettings";
			tpSettings.Padding = new Padding(3);
			tpSettings.Size = new Size(240, 418);
			tpSettings.TabIndex = 1;
			tpSettings.Text = "Settings";
			tpSettings.UseVisualStyleBackColor = true;
			// 
			// tabsMain
			// 
			tabsMain.Controls.Add(tpReview);
			tabsMain.Controls.Add(tpExport);
			tabsMain.Controls.Add(tpLogbook);
			tabsMain.Dock = DockStyle.Fill;
			tabsMain.Location = new Point(0, 0);
			tabsMain.Name = "tabsMain";
			tabsMain.SelectedIndex = 0;
			tabsMain.Size = new Size(1125, 444);
			tabsMain.SizeMode = TabSizeMode.FillToRight;
			tabsMain.TabIndex = 1;
			// 
			// tpReview
			// 
			tpReview.Location = new Point(4, 22);
			tpReview.Name = "tpReview";
			tpReview.Padding = new Padding(3);
			tpReview.Size = new Size(1117, 418);
			tpReview.TabIndex = 0;
			tpReview.Text = "Review";
			tpReview.UseVisualStyleBackColor = true;
			// 
			// tpExport
			// 
			tpExport.Location = new Point(4, 22);
			tpExport.Name = "tpExport";
			tpExport.Padding = new Padding(3);
			tpExport.Size = new Size(1117, 418);
			tpExport.TabIndex = 2;
			tpExport.Text = "Export";
			tpExport.UseVisualStyleBackColor = true;
			// 
			// tpLogbook
			// 
			tpLogbook.Controls.Add(loggingControl1);
			tpLogbook.Location = new Point(4, 22);
			tpLogbook.Name = "tpLogbook";
			tpLogbook.Padding = new Padding(3);
			tpLogbook.Size = new Size(1117, 418);
			tpLogbook.TabIndex = 1;
			tpLogbook.Text = "Logbook";
			tpLogbook.UseVisualStyleBackColor = true;
			// 
			// folderTree
			// 
			folderTree.Dock = DockStyle.Fill;
			folderTree.Location = new Point(3, 3);
			folderTree.Margin = new Padding(0);
			folderTree.Name = "folderTree";
			folderTree.Path = null;
			folderTree.Size = new Size(234, 412);
			folderTree.TabIndex = 0;
			folderTree.NodeSelected += folderTree_NodeSelected;
			// 
			// loggingControl1
			// 
			loggingControl1.Dock = DockStyle.Fill;
			loggingControl1.Location = new Point(3, 3);
			loggingControl1.Name = "loggingControl1";
			loggingControl1.Size = new Size(1111, 412);
			loggingControl1.TabIndex = 0;
			// 
			// appSettings
			// 
			appSettings.Dock = DockStyle.Fill;
			appSettings.Location = new Point(3, 3);
			appSettings.Name = "appSettings";
			appSettings.Size = new Size(234, 412);
			appSettings.TabIndex = 0;
			// 
			// FormMain
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1377, 473);
			Controls.Add(splitContainerMain);
			Controls.Add(panelBottom);
			Icon = (Icon)resources.GetObject("$this.Icon");
			Name = "FormMain";
			StartPosition = FormStartPosition.Manual;
			Text = "DataBrowser";
			FormClosing += FormMain_FormClosing;
			Load += FormMain_Load;
			panelBottom.ResumeLayout(false);
			panelBottom.PerformLayout();
			splitContainerMain.Panel1.ResumeLayout(false);
			splitContainerMain.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainerMain).EndInit();
			splitContainerMain.ResumeLayout(false);
			tabsLeft.ResumeLayout(false);
			tpTree.ResumeLayout(false);
			tpSettings.ResumeLayout(false);
			tabsMain.ResumeLayout(false);
			tpLogbook.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
