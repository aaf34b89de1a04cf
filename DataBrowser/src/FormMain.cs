/*
 * Main window that lists the data files of the selected folder in two grids, a review grid and an
 * export grid, both fed from the shared Data.Instance. Reloads are scheduled through the _update
 * timestamp: handlers set it slightly in the future, TimerUpdateData_Tick calls LoadData once that
 * time passes, and LoadData resets it to DateTime.MaxValue. TimerMonitor_Tick polls an UPDATE.INI
 * file in the current folder and schedules a reload when its TIME value changes. In ExportAndClose
 * mode the timers are stopped, Load runs one export and the form closes without saving settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataBrowser.DataFileSpace;
using DataBrowser.Extensions;
using DataBrowser.Properties;
using ExceptionReporting;
using SharpConfig;
using File = System.IO.File;

namespace DataBrowser
{
	public partial class FormMain : Form
	{
		/// <summary>
		/// Set at the end of the constructor; ShowErrorReport reads its ProductName.
		/// </summary>
		public static FormMain Instance;
		/// <summary>
		/// Stays false while InitializeComponent and RestorePosition resize and move the form, so
		/// TrackWindowState ignores those events and doesn't overwrite the saved bounds.
		/// </summary>
		private readonly bool _windowInitialized;
		/// <summary>
		/// TIME value last read from UPDATE.INI; each monitor poll compares against it to detect a
		/// change.
		/// </summary>
		private long _previousUpdateTime;
		public string CurrentDataFile;
		private readonly DataFileGrid _dataFileGrid;
		private readonly DataFileGrid _dataFileExport;
		/// <summary>
		/// Time at which the next reload is due; DateTime.MaxValue means no reload is pending.
		/// </summary>
		private DateTime _update = DateTime.MaxValue;
		public FormMain()
		{
			InitializeComponent();
			_dataFileGrid = new DataFileGrid(DataFileGridView.Review);
			_dataFileGrid.Parent = tpReview;
			_dataFileGrid.Dock = DockStyle.Fill;
			_dataFileExport = new DataFileGrid(DataFileGridView.Export);
			_dataFileExport.Parent = tpExport;
			_dataFileExport.Dock = DockStyle.Fill;
			RestorePosition();
			SetTitle();
			Instance = this;
			_windowInitialized = true;

			// With the timers stopped, no background reload or folder polling can run alongside
			// the single export done in FormMain_Load.
			if (ChemStationMultitechnique.ExportAndClose)
			{
				timerStartup.Stop();
				timerMonitor.Stop();
				timerUpdateData.Stop();
			}
			if (!String.IsNullOrWhiteSpace(ChemStationMultitechnique.ParameterDataPath))
			{
				Settings.Default.DataPath = ChemStationMultitechnique.ParameterDataPath;
			}
		}

		public void UpdateData()
		{
			_update = DateTime.Now;
		}

		/// <summary>
		/// A minimum and value of 1 leave the bar empty; each ProgressStep then advances it by the
		/// bar's Step.
		/// </summary>
		public void ProgressStart(int max)
		{
			progressBar.Minimum = 1;
			progressBar.Value = 1;
			progressBar.Maximum = max;
		}

		public void ProgressStep(int steps = 1)
		{
			for (int i = 0; i < steps; i++)
			{
				progressBar.PerformStep();
			}
		}

		public void ProgressStop()
		{
			progressBar.Value = progressBar.Minimum;
		}

		/// <summary>
		/// When maximized or minimized, DesktopBounds describes that state, so RestoreBounds is
		/// stored to get the normal size back on the next start.
		/// </summary>
		private void StorePosition()
		{
			if (WindowState == FormWindowState.Normal)
			{
				Settings.Default.MainWindowBounds = DesktopBounds;
			}
			else
			{
				Settings.Default.MainWindowBounds = RestoreBounds;
			}
		}

		/// <summary>
		/// Clamps the saved bounds to at least 200x200 and into the primary screen's working area.
		/// For example, with width 1377 on a 1920-wide working area, a saved X of 800 exceeds 543
		/// and becomes 543.
		/// </summary>
		private void RestorePosition()
		{
			Size = Settings.Default.MainWindowBounds.Size;
			Location = Settings.Default.MainWindowBounds.Location;
			if (Size.Width < 200)
				Size = new Size(200, Size.Height);
			if (Size.Height < 200)
				Size = new Size(Size.Width, 200);
			if (Location.X > Screen.PrimaryScreen.WorkingArea.Width - Size.Width)
				Location = new Point(Screen.PrimaryScreen.WorkingArea.Width - Size.Width, Location.Y);
			if (Location.X < 0)
				Location = new Point(0, Location.Y);
			if (Location.Y > Screen.PrimaryScreen.WorkingArea.Height - Size.Height)
				Location = new Point(Location.X, Screen.PrimaryScreen.WorkingArea.Height - Size.Height);
			if (Location.Y < 0)
				Location = new Point(Location.X, 0);
		}

		public void InvalidateGrid()
		{
			_dataFileGrid.Invalidate(true);
			_dataFileExport.Invalidate(true);
		}

		/// <summary>
		/// True when rect overlaps any screen's working area shrunk by 10 pixels on each side, so a
		/// window touching a screen only at its edge counts as not visible.
		/// </summary>
		private bool IsVisibleOnAnyScreen(Rectangle rect)
		{
			return Screen.AllScreens.Any(screen =>
            {
                var area = screen.WorkingArea;
                area.Inflate(-10, -10);
				return area.IntersectsWith(rect);
			});
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			TrackWindowState();
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			TrackWindowState();
		}

		private void TrackWindowState()
		{
			// Don't track window changes when we set things up that way...
			if (!_windowInitialized) return;
			if (WindowState == FormWindowState.Normal)
			{
				Settings.Default.MainWindowBounds = DesktopBounds;
			}
			else
			{
				Settings.Default.MainWindowBounds = RestoreBounds;
			}
		}

		private void SetTitle()
		{
			var name = string.Format("{0} {1} {2}",
				ChemStationMultitechnique.InstrumentIniSection["InstName"].StringValue,
				ChemStationMultitechnique.Offline ? "Offline" : "Online",
				ChemStationMultitechnique.InstanceNumber);
			Text = name + " - " + ProductName + " " + ProductVersion.Replace(".0.0", "");
			if (!string.IsNullOrWhiteSpace(AboutBox.LicText))
				Text += " - " + AboutBox.LicText;
		}

		/// <summary>
		/// Runs once, since it disables its own timer. When the saved DataPath no longer exists, it
		/// falls back to the instrument's _DATAPATH$ entry before selecting the folder in the tree.
		/// </summary>
		private void TimerStartup_Tick(object sender, EventArgs e)
		{
			folderTree.Focus();
			if (!Directory.Exists(Settings.Default.DataPath))
				Settings.Default.DataPath = ChemStationMultitechnique.InstrumentIniSection["_DATAPATH$"].StringValue;
			folderTree.SelectPath(Settings.Default.DataPath);
			timerStartup.Enabled = false;
			if (AboutBox.Expired)
				AboutBox.ShowAboutDialog(this);
		}

		public void FocusDataGrid()
		{
			_dataFileGrid.FocusDataGrid();
		}

		public void SaveColumnOrder(bool saveToMethod)
		{
			_dataFileGrid.SaveLayout(saveToMethod);
			_dataFileExport.SaveLayout(saveToMethod);
		}

		/// <summary>
		/// In ExportAndClose mode nothing is stored, so the automated run leaves the user's window
		/// bounds, layout and settings unchanged.
		/// </summary>
		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (ChemStationMultitechnique.ExportAndClose)
			{
				return;
			}
			StorePosition();
			SaveColumnOrder(false);
			Settings.Default.Save();
		}

		/// <summary>
		/// While ShowErrorReport runs, TimerUpdateData_Tick skips loading; the finally block clears
		/// the flag even if Show throws.
		/// </summary>
		private static bool _inErrorMessage = false;

		public static void ShowErrorReport(string message, Exception ex)
		{
			_inErrorMessage = true;
			try
			{
				var exRpt = new ExceptionReporter();
				exRpt.Config.TitleText = Instance.ProductName + @" Crash Reporter";

				exRpt.Show(message, ex);
			}
			finally
			{
				_inErrorMessage = false;
			}
		}

		/// <summary>
		/// Reads UPDATE.INI first, which also deletes the file, so a change already pending is
		/// folded into this load.
		/// </summary>
		private void TimerUpdateData_Tick(object sender, EventArgs e)
		{
			if (_inErrorMessage) return;
			if (DateTime.Now < _update)
				return;
			_previousUpdateTime = GetUpdateTime();
			LoadData(Settings.Default.DataPath, Settings.Default.SubFolders, Settings.Default.AutoReadCompounds,
				Settings.Default.AutoCorrelatePeaks);
		}

		/// <summary>
		/// The review grid reads the folder and fills Data.Instance, and the export grid is then
		/// built from it, so this order is required. Holding Ctrl passes true as the last argument.
		/// The finally block clears the schedule even when loading throws, so a failing load isn't
		/// retried on every tick.
		/// </summary>
		public void LoadData(string path, bool subFolders, bool readCompounds, bool correlatePeaks)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				_dataFileGrid.LoadData(path, subFolders, readCompounds, correlatePeaks, ModifierKeys.HasFlag(Keys.Control));
				_dataFileExport.LoadData(Data.Instance);
			}
			finally
			{
				_update = DateTime.MaxValue;
				Cursor = Cursors.Default;
			}
		}

		private void BtRefresh_Click(object sender, EventArgs e)
		{
			folderTree.SelectPath(Settings.Default.DataPath);
		}

		/// <summary>
		/// Returns 0 when the folder or file is missing or parsing fails. For a file with TIME=1234
		/// it sets CurrentDataFile from FILE, deletes the file and returns 1234; if only the delete
		/// fails, 1234 is still returned.
		/// </summary>
		private int GetUpdateTime()
		{
			int updateTime = 0;
			if (!Directory.Exists(folderTree.Path)) return updateTime;

			const string iniFile = "UPDATE.INI";
			var iniPath = Path.Combine(folderTree.Path, iniFile);
			if (!File.Exists(iniPath)) return updateTime;

			try
			{
				var config = Configuration.LoadFromFile(iniPath);
				CurrentDataFile = config["UPDATE"]["FILE"].StringValue;
				updateTime = config["UPDATE"]["TIME"].IntValue;
				File.Delete(iniPath);
			}
			catch
			{
				// ignored
			}

			return updateTime;
		}
		/// <summary>
		/// An unchanged value clears CurrentDataFile and repaints both grids. A changed value
		/// schedules a reload 500 ms ahead, which a later TimerUpdateData tick picks up.
		/// </summary>
		private void TimerMonitor_Tick(object sender, EventArgs e)
		{
			var updateTime = GetUpdateTime();

			if (updateTime == _previousUpdateTime)
			{
				CurrentDataFile = null;
				InvalidateGrid();
				return;
			}

			_previousUpdateTime = updateTime;
			_update = DateTime.Now.AddMilliseconds(500);
		}

		/// <summary>
		/// Forces readCompounds on whatever the checkbox says; the correlate button below forces
		/// correlation as well.
		/// </summary>
		private void btReadCompounds_Click(object sender, EventArgs e)
		{
			LoadData(Settings.Default.DataPath, Settings.Default.SubFolders, true, Settings.Default.AutoCorrelatePeaks);
		}

		private void btCorrelatePeaks_Click(object sender, EventArgs e)
		{
			LoadData(Settings.Default.DataPath, Settings.Default.SubFolders, true, true);
		}

		private void btExportToExcel_Click(object sender, EventArgs e)
		{
			_dataFileExport.ExportToExcel(false);
		}

		private void btExportToLims_Click(object sender, EventArgs e)
		{
			_dataFileGrid.ExportToLims();
		}

		private void btAbout_Click(object sender, EventArgs e)
		{
			AboutBox.ShowAboutDialog(this);
		}

		/// <summary>
		/// Method nodes are loaded into ChemStation without touching the data path; any other node
		/// becomes the new DataPath and a reload is due on the next update tick.
		/// </summary>
		private void folderTree_NodeSelected(object sender, TreeViewEventArgs e)
		{
			if (e.Node.IsMethod())
			{
				ChemStationMultitechnique.Instance.LoadMethodDataAnalysis(e.Node.FullPath);
			}
			else
			{
				Settings.Default.DataPath = folderTree.Path;
				_update = DateTime.Now.AddMilliseconds(1);
			}
		}

		private void btListDataFiles_Click(object sender, EventArgs e)
		{
			Settings.Default.DataPath = folderTree.Path;
			_update = DateTime.Now.AddMilliseconds(1);
		}
		/// <summary>
		/// Return is taken only while the find box has focus; otherwise it falls through to default
		/// key handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Return:
					if (tbFind.Focused)
					{
						_dataFileGrid.Find(tbFind.Text);
						return true;
					}

					break;
				case Keys.Control | Keys.F:
					tbFind.Focus();
					tbFind.SelectAll();
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		private void btFind_Click(object sender, EventArgs e)
		{
			_dataFileGrid.Find(tbFind.Text);
		}

		private void btFindClear_Click(object sender, EventArgs e)
		{
			// The assignment clears the box and passes null to Find in one expression.
			_dataFileGrid.Find(tbFind.Text = null);
		}

		/// <summary>
		/// The checkbox is bound to Settings, and the reload runs on a later tick, so LoadData
		/// reads the new value.
		/// </summary>
		private void cbReadCompounds_CheckedChanged(object sender, EventArgs e)
		{
			_update = DateTime.Now.AddMilliseconds(1);
		}

		private void cbCorrelate_CheckedChanged(object sender, EventArgs e)
		{
			_update = DateTime.Now.AddMilliseconds(1);
		}

		private void cbRecurseFolders_CheckedChanged(object sender, EventArgs e)
		{
			_update = DateTime.Now.AddMilliseconds(1);
		}

		public void CopyColumnFromReviewToExport()
		{
			_dataFileExport.ColumnsOrder = _dataFileGrid.ColumnsOrder;
		}

		/// <summary>
		/// Reloads afterwards so the grids show data in the newly loaded column order.
		/// </summary>
		public void LoadColumnOrderFromMethod()
		{
			_dataFileGrid.LoadColumnOrderFromMethod();
			_dataFileExport.LoadColumnOrderFromMethod();
			_update = DateTime.Now.AddMilliseconds(1);
		}

		/// <summary>
		/// Exports only when LimsPath exists, loading the parameter path without subfolders and
		/// with compounds read and no peak correlation; failures are logged.
		/// </summary>
		private void FormMain_Load(object sender, EventArgs e)
		{
			if (ChemStationMultitechnique.ExportAndClose)
			{
				try
				{
					if (Directory.Exists(Settings.Default.LimsPath))
					{
						LoadData(ChemStationMultitechnique.ParameterDataPath, false, true, false);
						_dataFileExport.ExportToExcel(false);
					}
				}
				catch (Exception exception)
				{
					Logging.Critical("ExportAndClose", exception, "FormMain_Load");
				}
				// Close is called whether or not the export ran or failed.
				Close();
			}
		}

		/// <summary>
		/// Rebuilds both grids from the data already in memory without reading the folder again.
		/// </summary>
		public void ReloadData()
		{
			_dataFileGrid.LoadData(Data.Instance);
			_dataFileExport.LoadData(Data.Instance);
		}
	}
}
