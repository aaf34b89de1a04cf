/*
 * Checks start-up from the workstation: Start reads the workstation's settings into static
 * properties, the main window takes its title and tabs from them, and closing the window saves the
 * data path to the settings file. A second test writes its own db1.ini naming a method that does
 * not exist, and expects Start to succeed with no method set. Descendants walks a control tree and
 * is shared with the other test classes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataBrowser.Properties;
using Xunit;

namespace DataBrowser.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartFromTheWorkstationOpensTheWindowAndSavesSettingsOnClose()
        {
            using (var ws = new Workstation())
            {
                Assert.True(ws.Start());
                Assert.True(ChemStationMultitechnique.Offline);
                Assert.Equal("temp", ChemStationMultitechnique.TempPath);
                Assert.Equal("data", ChemStationMultitechnique.ParameterDataPath);
                Assert.Equal(Path.Combine("methods", "DEF.M"), ChemStationMultitechnique.GetMethodFileName());

                using (var form = new FormMain())
                {
                    Assert.Equal("Test Instrument 7 Offline 1 - DataBrowser 1.0 - Not licensed", form.Text);
                    var tabs = Descendants(form).OfType<TabPage>().Select(t => t.Text).ToList();
                    Assert.Contains("Review", tabs);
                    Assert.Contains("Export", tabs);
                    Assert.Contains("Logbook", tabs);
                    form.Show();
                    form.Close();
                }

                Assert.Contains("<DataPath>data</DataPath>", File.ReadAllText(Workstation.SettingsFile));
            }
        }

        [Fact]
        public void MethodThatDoesNotExistIsDroppedWithoutADialog()
        {
            using (var ws = new Workstation())
            {
                // The escaped C# literal writes data followed by two backslashes into the ini, yet
                // ParameterDataPath is expected to read plain data.
                File.WriteAllText(ws["temp/db1.ini"], "[Data]\nPath=data\\\\\n[Method]\nPath=methods\nFile=MISSING.M\n");

                Assert.True(ws.Start());
                Assert.Null(ChemStationMultitechnique.GetMethodFileName());
                Assert.Null(ChemStationMultitechnique.GetMethodColumns("Review"));
                Assert.Equal("data", ChemStationMultitechnique.ParameterDataPath);
                Assert.False(ChemStationMultitechnique.ExportAndClose);
            }
        }

        /// <summary>
        /// Yields every control below the given one, each parent before its children, by recursing
        /// through Controls.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
