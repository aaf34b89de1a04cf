/*
 * Reads one data folder into memory and keeps per-folder user settings. The constructor reads the
 * DaMethod, ChromReg and ChromRes REG files when asked, handing each object to a transfer method
 * that fills the calibration, result and signal lists and the Header. Only after all reads is
 * every row linked back to this file, peaks and compounds sorted by retention time, and the name
 * dictionaries built. Comment, Rejected and Exported live in an ini file inside the folder and are
 * written on every set. Write times recorded while reading let IsModified tell Data.Load when the
 * folder must be read again.
 */
using Agilent.ChemStation.Util.DopFacade;
using DataBrowser.Register;
using DataBrowser.Register.ChromReg;
using DataBrowser.Register.ChromRes;
using DataBrowser.Register.DAMethod;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Compound = DataBrowser.Register.ChromRes.Compound;
using CompoundGroup = DataBrowser.Register.ChromRes.CompoundGroup;
using Istd = DataBrowser.Register.ChromRes.Istd;
using Peak = DataBrowser.Register.ChromRes.Peak;
using PeakSum = DataBrowser.Register.DAMethod.PeakSum;
using Signal = DataBrowser.Register.ChromRes.Signal;

namespace DataBrowser.DataFileSpace
{
    public class DataFile
    {
        public List<PeakSum> CalPeakSumming;
        public List<Register.DAMethod.CompoundGroup> CalCompoundGroups;
        public List<Register.DAMethod.Compound> CalCompounds;
        public List<Register.DAMethod.Istd> CalIstds;
        public List<Register.DAMethod.Peak> CalPeaks;
        public List<CalPoint> CalPoints;
        public List<Register.DAMethod.Signal> CalSignals;
        public List<CompoundGroup> CompoundGroups;
        public List<Compound> Compounds;
        /// <summary>
        /// Keyed by exact Name; a repeated name keeps the last entry in list order, as in the other
        /// name dictionaries.
        /// </summary>
        public Dictionary<string, CompoundGroup> CompoundGroupsDict;
        public Dictionary<string, Compound> CompoundsDict;
        public string FilePath;
        public Header Header;
        public List<Istd> Istds;
        public List<Peak> Peaks;
        public List<Register.ChromRes.PeakSum> PeakSumming;
        public Dictionary<string, Register.ChromRes.PeakSum> PeakSummingDict;
        public Dictionary<string, PeakSum> CalPeakSummingDict;
        /// <summary>
        /// Filled from every ChromReg object, one entry per object, unlike the other REG files
        /// where only the first object is read.
        /// </summary>
        private List<RegSignal> ChromRegSignals;
        private string _comment;
        private bool _rejected;
        private DateTime _exported;
        public IniFile Ini;
        /// <summary>
        /// Maps a REG file path to its last write time when read; a path is absent when the file
        /// was missing or was not read.
        /// </summary>
        public Dictionary<string, DateTime> FileWriteTime = new Dictionary<string, DateTime>();

        public List<Signal> Signals;

        public DataFile(string filePath, bool readCompounds)
        {
            FilePath = filePath;
            CalSignals = new List<Register.DAMethod.Signal>();
            CalCompounds = new List<Register.DAMethod.Compound>();
            CalPeaks = new List<Register.DAMethod.Peak>();
            CalPoints = new List<CalPoint>();
            CalCompoundGroups = new List<Register.DAMethod.CompoundGroup>();
            CalIstds = new List<Register.DAMethod.Istd>();
            CalPeakSumming = new List<PeakSum>();
            Signals = new List<Signal>();
            Compounds = new List<Compound>();
            Peaks = new List<Peak>();
            CompoundGroups = new List<CompoundGroup>();
            CompoundsDict = new Dictionary<string, Compound>();
            CompoundGroupsDict = new Dictionary<string, CompoundGroup>();
            PeakSummingDict = new Dictionary<string, Register.ChromRes.PeakSum>();
            CalPeakSummingDict = new Dictionary<string, Register.DAMethod.PeakSum>();
            Istds = new List<Istd>();
            PeakSumming = new List<Register.ChromRes.PeakSum>();
            ChromRegSignals = new List<RegSignal>();
            Header = new Header(this);
            // The ini is named after FormMain's product name and sits inside the data folder
            // itself.
            Ini = new IniFile(Path.Combine(FilePath, FormMain.Instance.ProductName + ".ini"));

            // Without readCompounds all lists stay empty and no write times are recorded, so
            // IsModified then reports true whenever any of the three REG files exists.
            if (readCompounds)
            {
                // Only the first object of DaMethod and ChromRes is read, while ChromReg yields
                // one signal per object.
                ReadRegFile("DaMethod", TransferDaMethodTables, true);
                ReadRegFile("ChromReg", TransferChromRegTables, false);
                ReadRegFile("ChromRes", TransferChromResTables, true);
            }

            _comment = Ini.GetIniValueString("Main", "Comment", "").Trim();
            _rejected = Ini.GetIniValueBool("Main", "Rejected", false);
            _exported = Ini.GetIniValueDateTime("Main", "Exported", DateTime.MinValue);
            // Linking waits until all three files are read, so every list is filled before any
            // Link call.
            Compounds.ForEach(i => i.Link(this));
            Signals.ForEach(i => i.Link(this));
            ChromRegSignals.ForEach(s => s.Link(this));
            Peaks.ForEach(i => i.Link(this));
            CompoundGroups.ForEach(i => i.Link(this));
            Istds.ForEach(i => i.Link(this));
            PeakSumming.ForEach(i => i.Link(this));
            CalCompounds.ForEach(i => i.Link(this));
            CalPeaks.ForEach(i => i.Link(this));
            CalPoints.ForEach(i => i.Link(this));
            CalSignals.ForEach(i => i.Link(this));
            CalCompoundGroups.ForEach(i => i.Link(this));
            CalIstds.ForEach(i => i.Link(this));

            // Ascending measured retention time; List.Sort is not stable, so peaks with equal
            // times may come in any order.
            Peaks.Sort((l, r) => Math.Sign(l.MeasRetTime - r.MeasRetTime));
            foreach (var c in Compounds)
                c.MainPeak = c.Peaks.OrderByDescending(p => p.CalPeakType == CalPeakType.MainPeak).FirstOrDefault();
            // A compound without a main peak counts as retention time 0.
            Compounds.Sort((l, r) => Math.Sign((l.MainPeak?.MeasRetTime ?? 0) - (r.MainPeak?.MeasRetTime ?? 0)));

            // Indexer assignment instead of Add, so duplicate names overwrite instead of throwing;
            // for compounds the last in retention-time order wins.
            Compounds.ForEach(c => CompoundsDict[c.Name] = c);
            CompoundGroups.ForEach(c => CompoundGroupsDict[c.Name] = c);
            PeakSumming.ForEach(c => PeakSummingDict[c.Name] = c);
            CalPeakSumming.ForEach(c => CalPeakSummingDict[c.Name] = c);
        }

        /// <summary>
        /// "C:\Data\Batch1\RUN01.D" gives "RUN01" here and "Batch1" for Folder.
        /// </summary>
        public string FileName => Path.GetFileNameWithoutExtension(FilePath);

        public string Folder => Path.GetFileName(Path.GetDirectoryName(FilePath));

        public string Comment
        {
            get => _comment;
            // A null value is stored as null instead of trimmed; other values are trimmed, as they
            // are when read in the constructor.
            set => Ini.WriteIniValue("Main", "Comment", _comment = value?.Trim());
        }

        public bool Rejected
        {
            get => _rejected;
            set => Ini.WriteIniValue("Main", "Rejected", _rejected = value);
        }

        public DateTime Exported
        {
            get => _exported;
            set => Ini.WriteIniValue("Main", "Exported", _exported = value);
        }

        public bool Found { get; set; }

        public bool IsModified()
        {
            // For each REG file, existence differing from whether a time was recorded means the
            // file appeared or vanished since reading; otherwise a changed write time counts.
            // Example: ChromReg.REG missing at load and created later gives true ^ false.
            foreach (var regName in new[] { "DaMethod", "ChromRes", "ChromReg" })
            {
                var path = Path.Combine(FilePath, regName + ".REG");
                var file = File.Exists(path);
                var dict = FileWriteTime.ContainsKey(path);
                if (file ^ dict)
                    return true;
                if (file && File.GetLastWriteTime(path) != FileWriteTime[path])
                    return true;
            }

            return false;
        }

        private void TransferDaMethodTables(Obj obj)
        {
            Importer.TransferTable("DaMethod", obj, "CalPoint", CalPoints);
            Importer.TransferTable("DaMethod", obj, "Peak", CalPeaks);
            Importer.TransferTable("DaMethod", obj, "Compound", CalCompounds);
            Importer.TransferTable("DaMethod", obj, "ISTD", CalIstds);
            Importer.TransferTable("DaMethod", obj, "Signal", CalSignals);
            Importer.TransferTable("DaMethod", obj, "CompGroup", CalCompoundGroups);
            Importer.TransferTable("DaMethod", obj, "PeakSum", CalPeakSumming);
            // explicitly convert id arrays to collections:
            CalPeakSumming.ForEach(p => p.PostRead());
        }

        private void TransferChromResTables(Obj obj)
        {
            Importer.TransferTable("ChromRes", obj, "Peak", Peaks);
            Importer.TransferTable("ChromRes", obj, "Compound", Compounds);
            Importer.TransferTable("ChromRes", obj, "ISTD", Istds);
            Importer.TransferTable("ChromRes", obj, "Signal", Signals);
            Importer.TransferTable("ChromRes", obj, "CompGroup", CompoundGroups);
            Importer.TransferTable("ChromRes", obj, "PeakSumCalc1", PeakSumming);
            // PeakSumCalc1 is preferred; PeakSumCalc is read only when the first table gave no
            // rows.
            if (PeakSumming.Count == 0)
                Importer.TransferTable("ChromRes", obj, "PeakSumCalc", PeakSumming);
            // A missing method path leaves null here and in DaMethodFileName; the numeric fields
            // fall back to -1 for counts and volumes, 0 for sample and ISTD amounts and 1 for
            // dilution and multiplier.
            Header.DaMethodPath = GetNdr(obj, "DAMethod");
            Header.DaMethodFileName = Path.GetFileNameWithoutExtension(Header.DaMethodPath);
            Header.InjectionCount = GetNdr(obj, "Inj", -1);
            Header.SequenceLine = GetNdr(obj, "AcqSeqLine", -1);
            Header.SampleAmount = GetNdr(obj, "SampleAmount", 0.0);
            Header.Dilution = GetNdr(obj, "Dilution", 1.0);
            Header.Multiplier = GetNdr(obj, "Multiplier", 1.0);
            Header.IstdAmount = GetNdr(obj, "ISTDAmount", 0.0);
            Header.ActInjVolume = GetNdr(obj, "ActInjVolume", -1.0);
            Header.InjVolume = GetNdr(obj, "InjVolume", -1.0);
        }

        private string GetNdr(Obj obj, string name)
        {
            // Any exception from the lookup or cast is swallowed; a null Value casts to null.
            try { return (string)obj.ndr(name).Value; } catch { return null; }
        }

        private int GetNdr(Obj obj, string name, int def)
        {
            // The value is unboxed as double and truncated: 3.0 gives 3 and 2.7 gives 2; a missing
            // or non-double value returns def.
            try { return (int)(double)obj.ndr(name).Value; } catch { return def; }
        }

        private double GetNdr(Obj obj, string name, double def)
        {
            try { return (double)obj.ndr(name).Value; } catch { return def; }
        }

        private void ReadRegFile(string regName, Action<Obj> transferTableMethod, bool firstOnly)
        {
            // Recording the time before reading and removing it for a missing file keeps
            // FileWriteTime matching what IsModified compares.
            var file = Path.Combine(FilePath, regName + ".REG");
            if (!File.Exists(file))
            {
                FileWriteTime.Remove(file);
                return;
            }

            FileWriteTime[file] = File.GetLastWriteTime(file);
            using (var reg = new Reg(regName))
            {
                // Unlock sits in finally so it follows Lock even if loading or a transfer method
                // throws; those exceptions still leave the constructor.
                reg.Lock(true);
                try
                {
                    reg.LoadObj(file, 1, 0);
                    for (var i = 0; i < (firstOnly ? 1 : reg.NumObjs); i++)
                    {
                        // Objects are numbered from 1 in ExtractObj.
                        var obj = reg.ExtractObj(i + 1);
                        transferTableMethod(obj);
                    }
                }
                finally
                {
                    reg.Unlock();
                }
            }
        }

        private void TransferChromRegTables(Obj obj)
        {
            var s = new RegSignal();
            // Direct casts rather than GetNdr, so a missing or mistyped value is not replaced by a
            // default and ends the constructor with an exception.
            s.Detector = (string)obj.ndr("Detector").Value;
            s.SignalDesc = (string)obj.ndr("SignalDesc").Value;
            s.SignalId = (string)obj.ndr("SignalId").Value;
            Importer.TransferTable("ChromReg", obj, "IntResults", s.IntResults);
            ChromRegSignals.Add(s);
        }

        public void Explore()
        {
            try
            {
                // The folder path is handed to the shell; failures are only logged.
                Process.Start(FilePath);
            }
            catch (Exception ex)
            {
                Logging.Error(ex.Message);
            }
        }
    }
}
