/*
 * Checks how loading with compounds reads each run's register files into compounds, compound
 * groups, peak summing, header values and correlated peaks, all through FormMain.LoadData on a
 * fresh workstation. Values are compared as the strings a Column.ColumnDetail gives through
 * GetValue, so each number's format is checked together with its value. Further tests edit
 * ChromRes.REG in the workstation copy before loading, to check case-insensitive column names, a
 * peak whose signal field is 0, and a reload that reads again only the run whose register changed.
 */
using System;
using System.IO;
using System.Linq;
using DataBrowser.DataFileSpace;
using DataBrowser.Properties;
using Xunit;

namespace DataBrowser.Tests
{
    public class RegisterTests
    {
        /// <summary>
        /// String interpolation turns a null from GetValue into an empty string, which is what an
        /// undetected peak shows.
        /// </summary>
        private static string Value(Column.ColumnDetail column, string run) => $"{column.GetValue(Ui.Run(run))}";

        /// <summary>
        /// The third argument of LoadData is true here, so compounds are read; the fourth is set
        /// true only in the correlation test below.
        /// </summary>
        [Fact]
        public void ReadCompoundsFillsCompoundGroupAndPeakSumColumns()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, false);

                    Assert.Equal(new[] { "Ethane", "Methane", "Propane" }, Data.Instance.CompoundKeys.Select(k => k.Name));
                    Assert.Equal(new[] { "C1-C2" }, Data.Instance.CompoundGroupNames);
                    Assert.Equal(new[] { "Light ends" }, Data.Instance.PeakSummingNames);
                    // Run1's Ethane values in order: calculated amount, amount, expected and
                    // actual retention time, area, height, signal and R2.
                    Assert.Equal(new[] { "9.925", "19.850", "2.500", "2.498", "2580.00", "405.00", "FID1A", "0.99870" },
                        new Column.ColumnDetail[]
                        {
                            new Column.Compound.CalcAmt(0, "Ethane"), new Column.Compound.Amount(0, "Ethane"), new Column.Compound.ExpRt(0, "Ethane"),
                            new Column.Compound.ActRt(0, "Ethane"), new Column.Compound.Area(0, "Ethane"), new Column.Compound.Height(0, "Ethane"),
                            new Column.Compound.Signal(0, "Ethane"), new Column.Compound.R2(0, "Ethane")
                        }.Select(c => Value(c, "Run1")));
                    // The C1-C2 group sums its members: area 2580 for Ethane plus 1510 for
                    // Methane's peak gives 4090, and height 405 plus 302 gives 707.
                    Assert.Equal(new[] { "29.920", "4090.00", "707.00" },
                        new Column.ColumnDetail[] { new Column.CompoundGroup.AmtSum(0, "C1-C2"), new Column.CompoundGroup.AreaSum(0, "C1-C2"), new Column.CompoundGroup.HeightSum(0, "C1-C2") }
                            .Select(c => Value(c, "Run1")));
                    Assert.Equal(new[] { "0.500", "3.000", "81.700", "8170.00", "1416.00", "FID1A" },
                        new Column.ColumnDetail[]
                        {
                            new Column.PeakSumming.TimeStart(0, "Light ends"), new Column.PeakSumming.TimeEnd(0, "Light ends"), new Column.PeakSumming.Amount(0, "Light ends"),
                            new Column.PeakSumming.Area(0, "Light ends"), new Column.PeakSumming.Height(0, "Light ends"), new Column.PeakSumming.Signal(0, "Light ends")
                        }.Select(c => Value(c, "Run2")));
                    // Run3's header also takes its method name, counts and amounts from the
                    // registers.
                    var header = Ui.Run("Run3").Header;
                    Assert.Equal(("DEF", 2, 3, 1.5, 2.0, 1.0, 5.0, 1.02, 1.0),
                        (header.DaMethodFileName, header.InjectionCount, header.SequenceLine, header.SampleAmount, header.Dilution, header.Multiplier, header.IstdAmount, header.ActInjVolume, header.InjVolume));
                    // Run3 has PeakSumCalc only, and no ISTD table; its propane peak is not detected
                    Assert.Equal(20.5, Ui.Run("Run3").PeakSummingDict["Light ends"].Ppm);
                    // The missing ISTD table is logged rather than thrown, and the rest of Run3
                    // still loads.
                    Assert.Contains(Logging.Items, l => l.Message.StartsWith("Unable to load table: ISTD from ChromRes[1]"));
                    Assert.Equal("", Value(new Column.Compound.Amount(0, "Propane"), "Run3"));
                    // links resolve across tables: the peak's integration results come from ChromReg
                    Assert.Equal(2580.0, Ui.Run("Run1").CompoundsDict["Ethane"].MainPeak.IntResults.Area);
                    // Methane's internal standard resolves to the Propane compound object.
                    Assert.Equal("Propane", Ui.Run("Run1").CompoundsDict["Methane"].Istd.Compound.Name);
                }
            }
        }

        /// <summary>
        /// Correlation builds MasterSeries with one entry per peak matched across runs, each
        /// counting the runs that hold it. The second entry gathers Ethane at 2.498, 2.503 and
        /// 2.510, whose mean of 2.50367 prints as 2.504.
        /// </summary>
        [Fact]
        public void CorrelatePeaksJoinsMatchingPeaksOfTheRuns()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, true);

                    var master = Data.Instance.MasterSeries;
                    Assert.Equal(3, master.Count);
                    Assert.Equal(new[] { 3, 3, 2 }, master.Select(n => n.Count));
                    var ethane = master[1];
                    Assert.Equal("2.504", $"{ethane.Rt:F3}");
                    Assert.Equal(new[] { "2.498", "2.503", "2.510" },
                        new[] { "Run1", "Run2", "Run3" }.Select(r => Value(new Column.Peak.Rt(1, ethane.Title), r)));
                    Assert.Equal("812.00", Value(new Column.Peak.Height(1, ethane.Title), "Run2"));

                    // a window narrower than the runs' differences joins nothing
                    Settings.Default.CorrelationWindow = 0.001m;
                    form.LoadData("data", false, true, true);
                    // With the 0.001 window, the eight peaks counted above (3 + 3 + 2) each form
                    // an entry of their own.
                    Assert.Equal(8, Data.Instance.MasterSeries.Count);
                }
            }
        }

        /// <summary>
        /// SortCompounds lists sort keys: RT alone orders the compounds by retention time, while
        /// the list TCD3,TCD2,RT gives a different order.
        /// </summary>
        [Theory]
        [InlineData("RT", "Methane,Ethane,Propane")]
        [InlineData("TCD3,TCD2,RT", "Propane,Methane,Ethane")]
        public void CompoundsSortAsTheSettingSays(string sort, string expected)
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                // The setting is changed before the form loads the data, so the compound keys are
                // built with it.
                Settings.Default.SortCompounds = sort;
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, false);
                    Assert.Equal(expected, string.Join(",", Data.Instance.CompoundKeys.Select(k => k.Name)));
                }
            }
        }

        /// <summary>
        /// After Run1's ChromRes.REG is edited and its write time moved a minute ahead, only Run1
        /// reports IsModified. Reloading with a null folder replaces Run1's DataFile with a new
        /// object holding the amount 21.5, and keeps the same Run2 object.
        /// </summary>
        [Fact]
        public void ATouchedRegisterIsReadAgainAndTheOthersAreKept()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, false);
                    var run1 = Ui.Run("Run1");
                    var run2 = Ui.Run("Run2");
                    var res = ws["data/Run1.D/ChromRes.REG"];
                    File.WriteAllText(res, File.ReadAllText(res).Replace("Ethane|19.85|", "Ethane|21.5|"));
                    File.SetLastWriteTime(res, DateTime.Now.AddMinutes(1));
                    Assert.True(run1.IsModified());
                    Assert.False(run2.IsModified());

                    Data.Instance.Load(null, false, true, false, false);

                    Assert.NotSame(run1, Ui.Run("Run1"));
                    Assert.Same(run2, Ui.Run("Run2"));
                    Assert.Equal(21.5, Ui.Run("Run1").CompoundsDict["Ethane"].Amount);
                }
            }
        }

        /// <summary>
        /// With the COLS header fields renamed to NAME and amount, Ethane's amount still reads
        /// 19.85.
        /// </summary>
        [Fact]
        public void RegisterColumnsAreMatchedByNameIgnoringCase()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                var res = ws["data/Run1.D/ChromRes.REG"];
                File.WriteAllText(res, File.ReadAllText(res).Replace("COLS Name:string|Amount:double", "COLS NAME:string|amount:double"));
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, true, false);
                    Assert.Equal(19.85, Ui.Run("Run1").CompoundsDict["Ethane"].Amount);
                }
            }
        }

        /// <summary>
        /// Changing the last field of Methane's peak row from 2 to 0 leaves its MainPeak without
        /// IntResults and makes its Signal column null. Here the DataFile is built directly from
        /// the run folder instead of through LoadData.
        /// </summary>
        [Fact]
        public void APeakWithoutASignalHasNoIntegrationResults()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                var res = ws["data/Run1.D/ChromRes.REG"];
                File.WriteAllText(res, File.ReadAllText(res).Replace("ROW 1.201|1.2|1510.0|302.0|0.042|2|", "ROW 1.201|1.2|1510.0|302.0|0.042|0|"));
                using (var form = new FormMain())
                {
                    var run1 = new DataFile(ws["data/Run1.D"], true);
                    Assert.Null(run1.CompoundsDict["Methane"].MainPeak.IntResults);
                    Assert.Null(new Column.Compound.Signal(0, "Methane").GetValue(run1));
                }
            }
        }
    }
}
