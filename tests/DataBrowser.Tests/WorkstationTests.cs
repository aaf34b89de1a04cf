/*
 * Drives FormMain against a Workstation copy, reaching private handlers and fields through
 * reflection. Each test checks what an action leaves behind: the macro file written by the menus,
 * the data path in Settings, reloaded runs, settings saved across starts, column layouts kept in
 * the method's db.ini, and the crash report for a damaged run. Macro and Commands read the
 * generated DB_RUN1.MAC and strip its fixed head and tail, so tests compare only the commands.
 * Tests call UseMacroFolder after Start and before any menu click, so the macro lands in the copy.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataBrowser.DataFileSpace;
using DataBrowser.Properties;
using Xunit;

namespace DataBrowser.Tests
{
    public class WorkstationTests
    {
        /// <summary>
        /// Finds the private instance members that the tests call or read.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Requires the file to begin with the UTF-16 little-endian byte-order mark FF FE and no
        /// DB_RUN1.TMP to remain beside it, then decodes it with Encoding.Unicode.
        /// </summary>
        private static string[] Macro(Workstation ws)
        {
            var file = ws["macros/DB_RUN1.MAC"];
            var bytes = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0xFF, 0xFE }, bytes.Take(2));
            Assert.False(File.Exists(ws["macros/DB_RUN1.TMP"]));
            return File.ReadAllLines(file, Encoding.Unicode);
        }

        /// <summary>
        /// Checks the frame around the commands: the signature line, the Name DataBroTemp line and
        /// the seven fixed closing lines. The body is everything between them, for example 12 lines
        /// give Skip(2).Take(12 - 9), which is 3 commands.
        /// </summary>
        private static string[] Commands(Workstation ws)
        {
            var lines = Macro(ws);
            Assert.Matches(@"^SR_MacSignature=\d+$", lines[0]);
            Assert.Equal(new[] { "EndMacro", "Name DataBroTempRun", "  On Error Print", "  WinUpdate Off", "  DataBroTemp", "  WinUpdate On", "EndMacro" },
                lines.Skip(lines.Length - 7));
            Assert.Equal("Name DataBroTemp", lines[1]);
            return lines.Skip(2).Take(lines.Length - 9).ToArray();
        }

        private static void UseMacroFolder(Workstation ws)
        {
            // The default macro folder is the executable's folder plus the instrument number. It
            // is then pointed at Root/macros, created if needed, so the written macro can be read
            // back.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Workstation.Instrument), ChemStationMultitechnique.MacTempPath);
            // the workstation's macro folder for instrument 7
            ChemStationMultitechnique.MacTempPath = Directory.CreateDirectory(ws["macros"]).FullName;
        }

        private static void Invoke(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, Hidden).Invoke(target, args);

        [Fact]
        public void GridMenusWriteMacrosThatOpenOverlayAndCalculateTheSelectedRuns()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                UseMacroFolder(ws);
                using (var form = Ui.ShowLoaded(false))
                {
                    var review = ExportTests.Grid(form, "Review");
                    var grid = ExportTests.Cells(review);
                    grid.Cells[0, 2].Selected = true;
                    grid.Cells[1, 2].Selected = true;
                    // Each row's Tag holds its DataFile, and the expected commands are built from
                    // these paths in row order.
                    var runs = new[] { 0, 1 }.Select(r => ((DataFile)grid.Rows[r].Tag).FilePath).ToArray();

                    Ui.MenuItem(review, "menuSamples", "&Load signal").PerformClick();
                    // Load signal starts with DelReg SpecReg and puts 0 in the second argument for
                    // the first run and 1 for later runs; Overlay signal puts 1 for every run.
                    Assert.Equal(new[] { "DelReg SpecReg", $"LoadFile \"{runs[0]}\",0,1", $"LoadFile \"{runs[1]}\",1,1" }, Commands(ws));

                    Ui.MenuItem(review, "menuSamples", "&Overlay signal").PerformClick();
                    Assert.Equal(new[] { $"LoadFile \"{runs[0]}\",1,1", $"LoadFile \"{runs[1]}\",1,1" }, Commands(ws));

                    Settings.Default.MinimizedChemStationCalculation = true;
                    // With the setting on, a two-run calculation is wrapped in MinimizeWin and
                    // RestoreWin, and each run gets LoadFile followed by MenuQuantify "NONE".
                    Ui.MenuItem(review, "menuSamples", "&Calculate").PerformClick();
                    Assert.Equal(new[]
                    {
                        "MinimizeWin", $"LoadFile \"{runs[0]}\"", "MenuQuantify \"NONE\"", $"LoadFile \"{runs[1]}\"", "MenuQuantify \"NONE\"", "RestoreWin"
                    }, Commands(ws));

                    // one run is calculated without minimising
                    grid.Cells[1, 2].Selected = false;
                    Ui.MenuItem(review, "menuSamples", "&Calculate").PerformClick();
                    Assert.Equal(new[] { $"LoadFile \"{runs[0]}\"", "MenuQuantify \"NONE\"" }, Commands(ws));
                }
            }
        }

        [Fact]
        public void FolderTreeSelectsDataFoldersAndLoadsMethodsWithItsDefaultAction()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                UseMacroFolder(ws);
                using (var form = Ui.ShowLoaded(false))
                {
                    var folderTree = StartTests.Descendants(form).OfType<FolderTree>().Single();
                    var tree = StartTests.Descendants(folderTree).OfType<TreeView>().Single();
                    // SelectPath(null) leaves "/" as the first node, and the test adds its own
                    // top-level nodes after it.
                    folderTree.SelectPath(null);
                    Assert.Equal("/", tree.Nodes[0].Text);
                    // folders given as top-level nodes, as drives are on the workstation
                    var method = tree.Nodes.Add(ws["methods/DEF.M"]);
                    var data = tree.Nodes.Add(ws["data"]);
                    // The context menu comes from its private field. Bold returns the single item
                    // drawn in bold, which marks the default action.
                    var menu = (ContextMenuStrip)folderTree.GetType().GetField("menuContext", Hidden).GetValue(folderTree);
                    string Bold() => menu.Items.Cast<ToolStripItem>().Single(i => i.Font.Bold).Text;

                    tree.SelectedNode = method;
                    Invoke(folderTree, "menuContext_Opening", menu, new CancelEventArgs());
                    Assert.Equal("Load &method", Bold());
                    // 0x100 is WM_KEYDOWN. The same message goes to ProcessCmdKey with Return or
                    // Space as the key data.
                    var key = Message.Create(tree.Handle, 0x100, (IntPtr)Keys.Return, IntPtr.Zero);
                    Invoke(folderTree, "ProcessCmdKey", key, Keys.Return);
                    // Return on a method folder writes LoadMethod with the parent folder plus a
                    // trailing backslash, and the folder name DEF.M.
                    Assert.Equal(new[] { $"LoadMethod \"{ws["methods"]}\\\",\"DEF.M\"" }, Commands(ws));

                    tree.SelectedNode = data;
                    // scanned as the tree scans its drives: a folder holding runs gets the data-folder image
                    typeof(FolderTree).GetMethod("UpdateFolderNodes", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { data });
                    Assert.Equal(1, data.ImageIndex);
                    Invoke(folderTree, "menuContext_Opening", menu, new CancelEventArgs());
                    Assert.Equal("List &data files", Bold());
                    // Space on the data folder sets Settings.Default.DataPath to that folder.
                    Invoke(folderTree, "ProcessCmdKey", key, Keys.Space);
                    Assert.Equal(ws["data"], Settings.Default.DataPath);

                    // a folder that is gone: the default action and List data files do nothing
                    tree.SelectedNode = tree.Nodes.Add(ws["gone"]);
                    Invoke(folderTree, "ProcessCmdKey", key, Keys.Return);
                    Invoke(folderTree, "tsmiListFiles_Click", null, EventArgs.Empty);
                    Assert.Equal(ws["data"], Settings.Default.DataPath);
                }
            }
        }

        [Fact]
        public void ANewTimeInUpdateIniReloadsTheDataAndNamesTheRun()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded(false))
                {
                    var tree = StartTests.Descendants(form).OfType<TreeView>().Single();
                    // The data folder is selected in the tree and set as DataPath before
                    // UPDATE.INI is written into it.
                    tree.SelectedNode = tree.Nodes.Add(ws["data"]);
                    Settings.Default.DataPath = ws["data"];
                    var run2 = Path.Combine(ws["data"], "Run2.D");
                    // A DataBrowser.ini inside Run2.D carries the comment that the reload must
                    // pick up.
                    File.WriteAllText(Path.Combine(run2, "DataBrowser.ini"), "[Main]\nComment=Reintegrated\n");
                    var update = ws["data/UPDATE.INI"];
                    File.WriteAllText(update, $"[UPDATE]\nFILE={run2}\nTIME=42\n");

                    // The monitor tick deletes UPDATE.INI and makes its FILE the current run; a
                    // new TIME also schedules a data reload.
                    Invoke(form, "TimerMonitor_Tick", null, EventArgs.Empty);
                    Assert.False(File.Exists(update));
                    Assert.Equal(run2, form.CurrentDataFile);
                    // The test waits before calling the update tick, so the scheduled reload is
                    // due; the reloaded data then holds Run2.D's comment.
                    Thread.Sleep(600);
                    Invoke(form, "TimerUpdateData_Tick", null, EventArgs.Empty);
                    Assert.Equal("Reintegrated", Data.Instance.Single(d => d.FilePath == run2).Comment);

                    // an UPDATE.INI with the time already seen schedules nothing and clears the name
                    File.WriteAllText(update, $"[UPDATE]\nFILE={run2}\nTIME=0\n");
                    // Keeping the reference lets Assert.Same prove that no reload replaced
                    // Data.Instance.
                    var loaded = Data.Instance;
                    Invoke(form, "TimerMonitor_Tick", null, EventArgs.Empty);
                    Thread.Sleep(600);
                    Invoke(form, "TimerUpdateData_Tick", null, EventArgs.Empty);
                    Assert.Same(loaded, Data.Instance);
                    Assert.Null(form.CurrentDataFile);
                }
            }
        }

        [Fact]
        public void SettingsTabValuesChangeTheGridAndComeBackAtTheNextStart()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                // Calls Program's private static UpgradeSettings through reflection before the
                // form is built.
                typeof(FormMain).Assembly.GetType("DataBrowser.Program").GetMethod("UpgradeSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                using (var form = Ui.ShowLoaded())
                {
                    var settings = StartTests.Descendants(form).OfType<AppSettings>().Single();
                    ((TabControl)settings.Parent.Parent).SelectedTab = (TabPage)settings.Parent;
                    Control Named(string name) => StartTests.Descendants(settings).Single(c => c.Name == name);
                    ((ComboBox)Named("cbFormatAmount")).SelectedIndex = 1;
                    Named("tbLimsPath").Text = ws["lims"];
                    ((CheckBox)Named("cbRecurseFolders")).Checked = true;

                    var grid = ExportTests.Cells(ExportTests.Grid(form, "Review"));
                    var amount = grid.Cols["Compound_Ethane_Amount"].Index;
                    Assert.Equal("19.9", grid.Cells[Ui.Row(grid, "Run1"), amount].Text);
                    form.Close();
                }

                // Start reloads Settings from instrument 7's file, so the tuple checks what was
                // saved by the earlier form. A second start in the same workstation still returns
                // true.
                Assert.True(ws.Start());
                // defaults written as empty elements read as empty text, or keep their default
                Assert.Equal((1, ws["lims"], true, false, "", true), (Settings.Default.AmountDecimal, Settings.Default.LimsPath, Settings.Default.SubFolders, Settings.Default.UpgradeRequired, Settings.Default.FindText, Settings.Default.OpenExport));
            }
        }

        [Fact]
        public void ColumnLayoutsAreCopiedSavedWithTheMethodAndLoadedFromIt()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = Ui.ShowLoaded())
                {
                    var review = ExportTests.Grid(form, "Review");
                    var export = ExportTests.Grid(form, "Export");
                    review.ColumnsOrder = "Sample.Name,Sample.File,Compound.Area";
                    form.LoadData("data", false, true, false);

                    form.CopyColumnFromReviewToExport();
                    Assert.Equal(review.ColumnsOrder, export.ColumnsOrder);

                    // Writes both grids' orders to the [Columns] section of methods/DEF.M/db.ini,
                    // under the keys Review and Export.
                    form.SaveColumnOrder(true);
                    var ini = SharpConfig.Configuration.LoadFromFile(ws["methods/DEF.M/db.ini"]);
                    Assert.Equal(review.ColumnsOrder, ini["Columns"]["Review"].StringValue);
                    Assert.Equal(export.ColumnsOrder, ini["Columns"]["Export"].StringValue);

                    review.ColumnsOrder = "Sample.File";
                    // Loading from the method replaces the changed review order with the saved
                    // one.
                    form.LoadColumnOrderFromMethod();
                    Assert.Equal(ini["Columns"]["Review"].StringValue, review.ColumnsOrder);
                    Settings.Default.LoadAndSaveColumnSettingsFromMethod = true;
                    form.Close();
                }

                // the next start takes the method's layout
                ws.Start();
                // The stored review order differs from the method's, so the assertion shows that
                // with LoadAndSaveColumnSettingsFromMethod on, a new FormMain takes the method's
                // layout.
                Settings.Default.ColumnsOrderReview = "Sample.File";
                Settings.Default.LoadAndSaveColumnSettingsFromMethod = true;
                using (var form = new FormMain())
                    Assert.Equal("Sample.Name,Sample.File,Compound.Area", ExportTests.Grid(form, "Review").ColumnsOrder);
            }
        }

        /// <summary>
        /// Writing ColumnsOrder and reading it back drops empty ids and later repeats, and keeps
        /// the first occurrences in order; null reads back as empty text.
        /// </summary>
        [Theory]
        [InlineData("a,,b,a", "a,b")]
        [InlineData(null, "")]
        public void ColumnsOrderDropsEmptyAndRepeatedIds(string order, string expected)
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = new FormMain())
                {
                    var review = ExportTests.Grid(form, "Review");
                    review.ColumnsOrder = order;
                    Assert.Equal(expected, review.ColumnsOrder);
                }
            }
        }

        [Fact]
        public void ALoadThatThrowsShowsTheCrashReport()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                // Overwriting Run2.D's ChromRes.REG makes the load throw while that run is read.
                File.WriteAllText(ws["data/Run2.D/ChromRes.REG"], "this is not a register\n");
                string report = null;
                // A WinForms Timer ticks on the UI thread, so it still fires inside the modal
                // dialogs' message loops while ShowLoaded waits, and it can close them.
                var closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    // the dialogs that open while the report waits: the crash report, and the start-up about box
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Concat(new[] { Form.ActiveForm }).Where(f => f != null && !(f is FormMain)).ToList())
                    {
                        if (dialog.Text == "DataBrowser Crash Reporter")
                            report = StartTests.Descendants(dialog).OfType<TextBox>().Single().Text;
                        dialog.Close();
                    }
                };
                closer.Start();
                using (var form = Ui.ShowLoaded())
                {
                    closer.Stop();
                    // The report names the run by its path relative to the workstation,
                    // data/Run2.D, and includes the text "Damaged register".
                    Assert.StartsWith("Datafile: " + Path.Combine("data", "Run2.D"), report);
                    Assert.Contains("Damaged register", report);
                    // the grids still show what was read
                    Assert.Equal(Data.Instance.Count, ExportTests.Cells(ExportTests.Grid(form, "Review")).Rows.Count);
                }
            }
        }
    }
}
