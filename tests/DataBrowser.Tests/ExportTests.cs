/*
 * Drives the main form through its Excel and LIMS export buttons and checks the files it writes.
 * Each test starts a Workstation whose indexer maps relative names such as "data" or "lims" to
 * real paths, loads the "data" folder into a FormMain, and finds grids by tab text and buttons by
 * caption, clicking them as a user would. ReadSheet opens the written workbook as a zip and turns
 * its worksheet into a cell map and a list of merged ranges, which the tests check against grid
 * order and the loaded runs' values. Settings set in a test are written before the form is created
 * so that it picks them up.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DataBrowser.DataFileSpace;
using DataBrowser.Properties;
using TenTec.Windows.iGridLib;
using Xunit;

namespace DataBrowser.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// The SpreadsheetML main namespace, which the worksheet's c, v, t and mergeCell elements
        /// belong to.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        /// <summary>
        /// Single throws unless exactly one tab carries that text and holds exactly one data grid.
        /// </summary>
        internal static DataFileGrid Grid(FormMain form, string tab) =>
            StartTests.Descendants(form).OfType<TabPage>().Single(t => t.Text == tab).Controls.OfType<DataFileGrid>().Single();

        internal static iGrid Cells(DataFileGrid grid) => StartTests.Descendants(grid).OfType<iGrid>().Single();

        /// <summary>Clicks a button of the shown form, as the user does.</summary>
        internal static void Click(FormMain form, string button)
        {
            // Button.PerformClick does nothing while the button cannot be selected, so the form
            // must be shown first.
            form.Show();
            StartTests.Descendants(form).OfType<Button>().Single(b => b.Text == button).PerformClick();
        }

        /// <summary>The sheet's cells as reference to value (numbers as double), and its merged ranges.</summary>
        private static (System.Collections.Generic.Dictionary<string, object> Cells, string[] Merges) ReadSheet(string xlsx)
        {
            // An .xlsx is a zip package; the sheet is taken as the only entry under
            // xl/worksheets/.
            using (var zip = ZipFile.OpenRead(xlsx))
            {
                var sheet = XDocument.Load(zip.Entries.Single(e => e.FullName.StartsWith("xl/worksheets/")).Open());
                // Keys are references such as "C3"; inline-string cells give their text, and any
                // other cell's v element is parsed as an invariant-culture double.
                var cells = sheet.Descendants(X + "c").ToDictionary(c => (string)c.Attribute("r"),
                    c => (string)c.Attribute("t") == "inlineStr" ? (object)c.Descendants(X + "t").Single().Value : double.Parse(c.Element(X + "v").Value, System.Globalization.CultureInfo.InvariantCulture));
                return (cells, sheet.Descendants(X + "mergeCell").Select(m => (string)m.Attribute("ref")).ToArray());
            }
        }

        [Fact]
        public void ExportToExcelWritesTheExportViewIntoTheDataFolder()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, false);
                    var grid = Cells(Grid(form, "Export"));
                    // File names in grid order, since each grid row becomes one sheet row.
                    var runs = Enumerable.Range(0, grid.Rows.Count).Select(r => ((DataFile)grid.Rows[r].Tag).FileName).ToList();

                    Click(form, "Export to Excel");

                    // opening it (OpenExport on) fails here: logged, and the window stays
                    Assert.Contains(Logging.Items, l => l.Method == "ExportToExcel" && l.Severity == Severity.Error);
                    Assert.True(form.Visible);
                    // The workbook is named data_ plus fourteen digits, in the data folder.
                    var xlsx = Directory.GetFiles(ws["data"], "data_*.xlsx").Single();
                    Assert.Matches(@"data_\d{14}\.xlsx$", xlsx);
                    var (cells, merges) = ReadSheet(xlsx);
                    // Row 1 holds group titles, row 2 compound names and row 3 column titles, so
                    // data starts on row 4.
                    Assert.Equal(new object[] { "Compound", "Ethane", "Methane", "Propane", "Amount" },
                        new[] { "C1", "C2", "D2", "E2", "C3" }.Select(r => cells[r]));
                    Assert.Equal(new[] { "C1:E1" }, merges.Where(m => m.StartsWith("C")));
                    // Grid index 0 maps to sheet row 4, so Run1 at index 2 would be on row 6.
                    var run1 = runs.IndexOf("Run1") + 4;
                    // The order of the file and name columns is not fixed here, so both values are
                    // sorted before comparing.
                    Assert.Equal(new[] { "Calibration Std 1", "Run1" }, new[] { cells["A" + run1], cells["B" + run1] }.Cast<string>().OrderBy(v => v));
                    Assert.Equal(new object[] { 19.85, 10.07, 5.0 }, new[] { "C", "D", "E" }.Select(c => cells[c + run1]));
                    // The highest row number is the last run's row: with five runs, 5 + 3 = 8.
                    Assert.Equal(runs.Count + 3, cells.Keys.Select(k => int.Parse(new string(k.Where(char.IsDigit).ToArray()))).Max());
                }
            }
        }

        [Fact]
        public void RunsOfThreeOrMoreEqualGroupTitlesAreMerged()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                // OpenExport off avoids opening the workbook after writing it; the column order
                // picks two Sample columns and three Compound columns.
                Settings.Default.OpenExport = false;
                Settings.Default.ColumnsOrderExport = "Sample.File,Sample.Name,Compound.Amount,Compound.Area,Compound.ActRt";
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, false);
                    Click(form, "Export to Excel");

                    var (cells, merges) = ReadSheet(Directory.GetFiles(ws["data"], "data_*.xlsx").Single());
                    // two Sample columns stay apart; nine Compound columns and three of each compound merge
                    Assert.Equal(new[] { "C1:K1", "C2:E2", "F2:H2", "I2:K2" }, merges.OrderBy(m => m.Length).ThenBy(m => m));
                    Assert.Equal(new object[] { "Sample", "Sample", "Compound", "Ethane", "Methane", "Propane" },
                        new[] { "A1", "B1", "C1", "C2", "F2", "I2" }.Select(r => cells[r]));
                }
            }
        }

        [Fact]
        public void ExportToLimsWritesTheSelectedRunsThatAreNotRejected()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                Settings.Default.LimsPath = Directory.CreateDirectory(ws["lims"]).FullName;
                using (var form = new FormMain())
                {
                    // Run2's propane has no calibration entry
                    var res = ws["data/Run2.D/ChromRes.REG"];
                    File.WriteAllText(res, File.ReadAllText(res).Replace("Propane|5.0|1.0|4|3|", "Propane|5.0|1.0|4|0|"));
                    form.LoadData("data", false, true, false);
                    var review = Grid(form, "Review");
                    var grid = Cells(review);
                    foreach (var name in new[] { "Run1", "Run2", "Run4" })
                        grid.Cells[Enumerable.Range(0, grid.Rows.Count).Single(r => ((DataFile)grid.Rows[r].Tag).FileName == name), 2].Selected = true;

                    Click(form, "Export to LIMS");

                    // An error is logged, yet the CSV is still written and copied.
                    Assert.Contains(Logging.Items, l => l.Method == "ExportToLims" && l.Severity == Severity.Error);
                    var csv = Directory.GetFiles(ws["data"], "data*.csv").Single();
                    Assert.Matches(@"data\d{14}\.csv$", csv);
                    // Run4 is selected but has no lines, and Run2 has no Propane line; the C1-C2
                    // values are Methane plus Ethane, as in 10.07 + 19.85 = 29.92.
                    Assert.Equal(new[]
                    {
                        "Level 1 standard,Methane,10.07", "Level 1 standard,Ethane,19.85", "Level 1 standard,Propane,5",
                        "Level 1 standard,C1-C2,29.92", "Level 1 standard,Light ends,40.9",
                        "Sample 2,Methane,20.13", "Sample 2,Ethane,39.62", "Sample 2,C1-C2,59.75", "Sample 2,Light ends,81.7"
                    }, File.ReadAllLines(csv));
                    // The LIMS copy keeps the file name and has the same content.
                    Assert.Equal(File.ReadAllText(csv), File.ReadAllText(Path.Combine(ws["lims"], Path.GetFileName(csv))));
                    var run1 = Data.Instance.Single(d => d.FileName == "Run1");
                    // The export time is stored in the run's DataBrowser.ini, in section Main
                    // under key Exported.
                    Assert.NotEqual(DateTime.MinValue, new IniFile(ws["data/Run1.D/DataBrowser.ini"]).GetIniValueDateTime("Main", "Exported", DateTime.MinValue));
                    // The Sample.Exported column shows that time in the column format.
                    Assert.Equal(run1.Exported.ToString(Column.ColumnDetail.FormatDateTime), new Column.Sample.Exported().GetValue(run1));
                    // Run4 wrote nothing, so its Exported stays at DateTime.MinValue.
                    Assert.Equal(DateTime.MinValue, Data.Instance.Single(d => d.FileName == "Run4").Exported);
                }
            }
        }

        [Fact]
        public void ExportAndCloseWritesTheWorkbookIntoTheLimsFolderAndCloses()
        {
            using (var ws = new Workstation())
            {
                // an earlier start saved the LIMS folder but no data path
                ws.Start();
                Settings.Default.LimsPath = Directory.CreateDirectory(ws["lims"]).FullName;
                Settings.Default.Save();
                var saved = File.ReadAllText(Workstation.SettingsFile);
                // db1.ini in the temp folder gives the form its data path and the action to run
                // once it has started.
                File.WriteAllText(ws["temp/db1.ini"], "[Data]\nPath=data\n[Action]\nExportAndClose=true\n");

                // the program's start: the form loads, exports and closes by itself
                bool StartCloses()
                {
                    ws.Start();
                    using (var form = new FormMain())
                    {
                        var closed = false;
                        form.FormClosed += (s, e) => closed = true;
                        form.Show();
                        // The export and the close run from the message loop after Show, so
                        // DoEvents is needed before closed is read.
                        Application.DoEvents();
                        return closed;
                    }
                }

                Assert.True(StartCloses());
                Assert.True(ChemStationMultitechnique.ExportAndClose);
                // In this mode the workbook is named data.xlsx, without a timestamp, and goes into
                // the LIMS folder.
                var (cells, _) = ReadSheet(ws["lims/data.xlsx"]);
                Assert.Equal("Amount", cells["C3"]);
                Assert.Equal(saved, File.ReadAllText(Workstation.SettingsFile));

                // without a LIMS folder it closes all the same and exports nothing
                File.Delete(ws["lims/data.xlsx"]);
                Directory.Delete(ws["lims"]);
                Assert.True(StartCloses());
                // With no LIMS folder nothing is exported at all, not even into the data folder.
                Assert.Empty(Directory.GetFiles(ws["data"], "*.xlsx"));
            }
        }
    }
}
