/*
 * Keeps the shared set of loaded data folders and rebuilds the lookup lists that span all of them.
 * Load gathers folder paths, either by scanning a directory for .D folders through AddDataFiles or
 * by reusing the current ones. It drops folders that are no longer wanted or whose REG files
 * changed, then constructs a DataFile for each remaining new path. From all files it derives the
 * distinct compound keys, compound group names and peak summing names, and it can run a fresh
 * Correlator whose MasterSeries is exposed. Progress on FormMain is started before each run and
 * stopped after it, even on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataBrowser.Correlator;
using DataBrowser.Register.ChromReg;
using DataBrowser.Register.ChromRes;
using DataBrowser.Register.DAMethod;
using MoreLinq;
using Agilent.ChemStation.Util.DopFacade;

namespace DataBrowser.DataFileSpace
{
    public class Data : List<DataFile>
    {
        /// <summary>
        /// Integer fifth of the number of files read in a Load, used as the weight of each non-file
        /// step; below five new files it is 0, so only the per-file steps advance progress.
        /// </summary>
        public int ProgressStepFactor;
        public List<CompoundKey> CompoundKeys = new List<CompoundKey>();
        public List<string> CompoundGroupNames = new List<string>();
        public List<string> PeakSummingNames = new List<string>();
        /// <summary>
        /// Replaced by a new instance on every Load, so MasterSeries reflects only the latest load
        /// and stays empty when peaks were not correlated.
        /// </summary>
        private Correlator.Correlator _correlator = new Correlator.Correlator();

        public Data()
        {
            // The most recently constructed Data becomes the static Instance.
            Instance = this;
        }

        public MasterSeries MasterSeries => _correlator.MasterSeries;

        public static Data Instance;

        public void Load(string path, bool subFolders, bool readCompounds, bool correlatePeaks, bool append)
        {
            // Without a path the currently loaded paths are the candidate list, so nothing is
            // removed for not being wanted and only modified folders are read again.
            var newFileNames = this.Select(d => d.FilePath).ToList();
            if (!string.IsNullOrWhiteSpace(path))
            {
                newFileNames = new List<string>();
                AddDataFiles(path, newFileNames, subFolders);
            }
            if (AboutBox.Expired)
                newFileNames = newFileNames.Take(5).ToList();

            if (!append)
                RemoveAll(d => !newFileNames.Contains(d.FilePath));
            // Folders whose REG files changed are dropped here, so their paths are no longer in
            // oldFileNames and they are read again below.
            RemoveAll(d => d.IsModified());
            var oldFileNames = this.Select(d => d.FilePath).ToList();
            newFileNames.RemoveAll(f => oldFileNames.Contains(f));

            string fn = string.Empty;
            // Example: 12 new files give a factor of 2 and a total of 12 + 6 = 18 steps, or 18 +
            // 22 = 40 when peaks are correlated.
            ProgressStepFactor = newFileNames.Count / 5;
            FormMain.Instance.ProgressStart(newFileNames.Count + 3 * ProgressStepFactor + (correlatePeaks ? 11 : 0) * ProgressStepFactor);
            try
            {
                // The Select is lazy and runs inside AddRange; fn is assigned before each
                // construction so the error report names the file being read when it throws.
                AddRange(newFileNames.Select(f => { FormMain.Instance.ProgressStep(1); return new DataFile(fn = f, readCompounds); }));
                FormMain.Instance.ProgressStep(ProgressStepFactor);

                CompoundKeys.Clear();
                // Distinct by upper-cased name keeps the first spelling met across files, and each
                // key takes its signal and expected retention time from that compound's first
                // peak. Name order is applied first and OrderBy is stable, so the later orderings
                // keep name order among ties; unknown setting values leave plain name order.
                var keys = this.SelectMany(d => d.CalCompounds).DistinctBy(c => c.Name.ToUpper()).Select(c => new CompoundKey(c.Name, c.FirstPeak.Signal.Index, c.FirstPeak.Signal.Desc, c.FirstPeak.ExpRetTime)).OrderBy(c => c.Name);
                switch (Properties.Settings.Default.SortCompounds)
                {
                    case "Name":
                        break;
                    case "RT":
                        keys = keys.OrderBy(c => c.Rt);
                        break;
                    case "Signal,RT":
                        keys = keys.OrderBy(c => c.Signal).ThenBy(c => c.Rt);
                        break;
                    case "Signal,Name":
                        keys = keys.OrderBy(c => c.Signal).ThenBy(c => c.Name);
                        break;
                    case "TCD3,TCD2,RT":
                        // The replacements make TCD3 signals sort ahead of TCD2 signals where the
                        // rest of the description is the same, then by retention time.
                        keys = keys.OrderBy(c => c.Signal.Replace("TCD3", "_00_").Replace("TCD2", "_01_")).ThenBy(c => c.Rt);
                        break;
                }
                CompoundKeys.AddRange(keys);
                FormMain.Instance.ProgressStep(ProgressStepFactor);

                CompoundGroupNames.Clear();
                CompoundGroupNames.AddRange(this.SelectMany(d => d.CalCompoundGroups).DistinctBy(g => g.Name.ToUpper()).Select(g => g.Name));
                FormMain.Instance.ProgressStep(ProgressStepFactor);

                PeakSummingNames.Clear();
                // Blank names are filtered out before the case-insensitive distinct, so they never
                // reach the list.
                PeakSummingNames.AddRange(this.SelectMany(d => d.CalPeakSumming).Where(ps => !string.IsNullOrWhiteSpace(ps.Name)).DistinctBy(ps => ps.Name.ToUpper()).Select(ps => ps.Name));

                _correlator = new Correlator.Correlator();
                if (correlatePeaks)
                {
                    _correlator.LoadData(this);
                    _correlator.Execute(ProgressStepFactor);
                    FormMain.Instance.ProgressStep(ProgressStepFactor);
                }
            }
            catch (Exception ex)
            {
                // fn holds the last file constructed, or is empty if none was, even when the
                // failure came from a later step.
                FormMain.ShowErrorReport("Datafile: " + fn, ex);
            }
            finally
            {
                FormMain.Instance.ProgressStop();
            }
        }

        /// <summary>
        /// Collects folders ending in .D and, with subFolders, searches the other folders further;
        /// .D folders are not searched further, and .M and .VAL folders are skipped entirely.
        /// </summary>
        private static void AddDataFiles(string path, IList<string> files, bool subFolders)
        {
            // Each recursion level has its own try, so an access error only ends the scan of the
            // folder whose listing failed; paths already collected are kept.
            try
            {
                foreach (var s in Directory.GetDirectories(path).ToList())
                {
                    if (s.Length > 1)
                    {
                        // Last four characters, upper-cased: "run01.d" gives "01.D", which matches
                        // ".D", while ".VAL" needs all four characters.
                        var ending = s.Substring(s.Length - 4, 4).ToUpper();
                        if (ending.EndsWith(".D"))
                        {
                            files.Add(s);
                            continue;
                        }

                        if (ending.EndsWith(".M") || ending.EndsWith(".VAL"))
                        {
                            continue;
                        }
                    }

                    if (subFolders) AddDataFiles(s, files, true);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // if anyone would notice, not needed (we are already ignoring folders -> no further processing)
            }
        }
    }
}
