/*
 * Checks how run folders are found and how each run's header is filled from the files inside it:
 * sample XML files, MS data, .ch signal files, sampler and macro files, and DataBrowser.ini for
 * the comment and reject state. LoadData is called with compound reading off, so only headers are
 * read. Further tests change the data folder before loading, to check which source wins, the
 * search of subfolders, the cap on listed runs and the printing of plate positions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DataBrowser.DataFileSpace;
using Xunit;

namespace DataBrowser.Tests
{
    public class RunHeaderTests
    {
        /// <summary>
        /// Five runs are listed, each with fields from a different kind of source; Run5 gets no
        /// sample name, and its failed FID1A.ch is logged with a leading space in the message.
        /// </summary>
        [Fact]
        public void LoadListsTheRunsWithTheirHeaders()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, false, false);

                    Assert.Equal(new[] { "Run1", "Run2", "Run3", "Run4", "Run5" }, Data.Instance.Select(d => d.FileName).OrderBy(n => n));
                    var xml = Ui.Run("Run1").Header;
                    Assert.Equal(("Calibration Std 1", "Level 1 standard", 1, "P1-A1", "MS_SCAN", "Anna", "BC-1001"),
                        (xml.SampleName, xml.SampleInfo, xml.Vial, xml.Position, xml.AcquisitionMethodFileName, xml.AcquisitionOperator, xml.ActualBarcode));
                    var ms = Ui.Run("Run2").Header;
                    Assert.Equal(("Sample 2", 2, "2", "MS_SIM", "Ben", "BC-1002", new DateTime(2026, 11, 20, 9, 0, 0)),
                        (ms.SampleName, ms.Vial, ms.Position, ms.AcquisitionMethodFileName, ms.AcquisitionOperator, ms.ActualBarcode, ms.AcquisitionTime));
                    var uv = Ui.Run("Run4");
                    Assert.Equal(("Sample 4", 8260, "P2-B5", "Dirk", "GC 6890"), (uv.Header.SampleName, uv.Header.Vial, uv.Header.Position, uv.Header.AcquisitionOperator, uv.Header.InstrumentName));
                    // Run4's acquisition time is stored in UTC, so the expected local time is
                    // converted before the comparison.
                    Assert.Equal(new DateTime(2026, 11, 20, 10, 0, 0, DateTimeKind.Local).ToUniversalTime(), uv.Header.AcquisitionTime);
                    Assert.Equal(("Check baseline", true), (uv.Comment, uv.Rejected));
                    Assert.Null(Ui.Run("Run5").Header.SampleName);
                    Assert.Contains(Logging.Items, l => l.Message == " Failed FID1A.ch");
                }
            }
        }

        /// <summary>
        /// Extra files copied into run folders show the order in which sources are read: an earlier
        /// source keeps its values, and later ones fill only what is still empty.
        /// </summary>
        [Fact]
        public void SourcesAnswerInOrderAndLaterFilesFillIn()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                // sample_info.xml wins over a data.ms beside it
                File.Copy(ws["data/Run2.D/data.ms"], ws["data/Run1.D/data.ms"]);
                // a .ch run takes the position from WLS1.Sampler.scml and name and info from sample.xml
                // (so sample.mac is not read); without sample.xml, sample.mac gives the info
                File.Copy(ws["data/Run4.D/sample.mac"], ws["data/Run3.D/sample.mac"]);
                // a date in no known format gives the file's time
                var ch3 = ws["data/Run3.D/FID1A.ch"];
                File.WriteAllText(ch3, File.ReadAllText(ch3).Replace("2026-11-20 09:30:00", "at noon"));
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, false, false);

                    Assert.Equal("Calibration Std 1", Ui.Run("Run1").Header.SampleName);
                    var ch = Ui.Run("Run3").Header;
                    Assert.Equal(("Sample 3 (sample.xml)", "Spiked matrix", "P1-A-03", 12, "DEF"),
                        (ch.SampleName, ch.SampleInfo, ch.Position, ch.Vial, ch.AcquisitionMethodFileName));
                    Assert.Equal(File.GetLastWriteTime(ch3), ch.AcquisitionTime);
                    // Run4's info keeps the backslash from sample.mac, and each of its line breaks
                    // comes back as Environment.NewLine.
                    Assert.Equal("Batch 7, river water, \\filtered 0.45 um" + Environment.NewLine + "Second line" + Environment.NewLine,
                        Ui.Run("Run4").Header.SampleInfo);
                }
            }
        }

        /// <summary>
        /// Run5, moved into data/archive, is missed by a flat search; with the second argument true
        /// it is found, with the relative path data/archive/Run5.D.
        /// </summary>
        [Fact]
        public void SubFoldersAreSearchedOnlyWhenAsked()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                Directory.CreateDirectory(ws["data/archive"]);
                Directory.Move(ws["data/Run5.D"], ws["data/archive/Run5.D"]);
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, false, false);
                    Assert.Equal(new[] { "Run1", "Run2", "Run3", "Run4" }, Data.Instance.Select(d => d.FileName).OrderBy(n => n));
                    form.LoadData("data", true, false, false);
                    Assert.Equal(Path.Combine("data", "archive", "Run5.D"), Ui.Run("Run5").FilePath);
                }
            }
        }

        /// <summary>
        /// Two empty run folders bring the total to seven, yet only five runs are listed.
        /// </summary>
        [Fact]
        public void AnExpiredCopyListsAtMostFiveRuns()
        {
            using (var ws = new Workstation())
            {
                ws.Start();
                Directory.CreateDirectory(ws["data/Run6.D"]);
                Directory.CreateDirectory(ws["data/Run7.D"]);
                using (var form = new FormMain())
                {
                    form.LoadData("data", false, false, false);
                    Assert.Equal(5, Data.Instance.Count);
                }
            }
        }

        /// <summary>
        /// Expected strings for a plate number in short format, a value that prints empty, plain
        /// numbers including -1, and a lower negative number that prints as invalid.
        /// </summary>
        [Theory]
        [InlineData(8260, true, "B-05")]
        [InlineData(65535, false, "")]
        [InlineData(12, false, "12")]
        [InlineData(-1, false, "-1")]
        [InlineData(-5, false, "invalid")]
        public void PlatePositionsPrintAsPlateRowAndColumn(int number, bool shortFormat, string expected)
        {
            Assert.Equal(expected, Header.GetSamplePositionStringFromNumber(number, shortFormat));
        }
    }
}
