/*
 * Connects the browser to an offline ChemStation instance. ParseArguments reads the five
 * command-line values, locates chemstation.ini and the per-instance db{n}.ini, and fills the
 * static fields that every other member reads. Column layouts are kept per method, in a db.ini
 * inside the method directory. Commands go to ChemStation through RunMacro, which writes a macro
 * file into a folder named by the instrument number next to the executable; the open and load
 * helpers build command lines and pass them through the shared Instance. ParseArguments must
 * succeed first, because RunMacro and the column helpers depend on the paths and numbers it sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SharpConfig;
using System.Text;

namespace DataBrowser
{
    class ChemStationMultitechnique
    {
        /// <summary>
        /// This is the single shared instance, but its methods read only static state.
        /// </summary>
        public static ChemStationMultitechnique Instance = new ChemStationMultitechnique();

        public static string DdeName;
        public static string TempPath;
        public static string MacTempPath;
        public static int InstrumentNumber;
        public static int InstanceNumber;
        public static bool Offline;
        public static Configuration ChemStationIni = null;
        public static Section InstrumentIniSection;

        private static string _methodFileName;
        private static bool _exportAndClose;

        public static string ProgramPath;
        public static string CorePath;

        public static bool ExportAndClose
        {
            get { return ChemStationMultitechnique._exportAndClose; }
            private set { ChemStationMultitechnique._exportAndClose = value; }
        }
        public static string ParameterDataPath { get; private set; }

        /// <summary>
        /// Returns null when no method directory was found, so callers must expect null.
        /// </summary>
        public static string GetMethodColumnsFileName()
        {
            string methodName = GetMethodFileName();

            if (methodName != null)
            {
                return Path.Combine(methodName, "db.ini");
            }

            return null;
        }

        public static string GetMethodColumns(string view)
        {
            string iniFilename = GetMethodColumnsFileName();

            // File.Exists is false for a null path, so with no method this returns null instead of
            // throwing.
            if (!File.Exists(iniFilename))
            {
                return null;
            }

            Configuration cfg = Configuration.LoadFromFile(iniFilename);
            return cfg["Columns"][view].StringValue;
        }

        public static void SetMethodColumns(string view, string value)
        {
            string iniFilename = GetMethodColumnsFileName();

            // Without a method there is nowhere to store columns, so the value is dropped
            // silently.
            if (iniFilename == null)
            {
                return;
            }

            // When db.ini is absent, a new one is created holding only the Columns section.
            Configuration cfg = File.Exists(iniFilename) ? Configuration.LoadFromFile(iniFilename) : new Configuration();

            cfg["Columns"][view].StringValue = value;
            cfg.SaveToFile(iniFilename);
        }

        public static string GetMethodFileName()
        {
            return _methodFileName;
        }

        public static bool ParseArguments(string[] args)
        {
            int offline;

            // Exactly five arguments are required, and the first three must parse as integers. The
            // out parameters write InstrumentNumber and InstanceNumber directly, so those fields
            // may already be set when false is returned.
            if (args.Length != 5 ||
                !int.TryParse(args[0], out InstrumentNumber) ||
                !int.TryParse(args[1], out InstanceNumber) ||
                !int.TryParse(args[2], out offline))
            {
                MessageBox.Show("Start from Offline ChemStation menu in DataAnalysis View\n\n" +
                                "Expected parameters\n" +
                                " 1: InstrumentNumber\n" +
                                " 2: InstanceNumber\n" +
                                " 3: Offline\n" +
                                " 4: DDEName\n" +
                                " 5: TempPath",
                                "DataBrowser", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Only the value 1 means offline; 0, 2 or any other number counts as online.
            Offline = offline == 1;
            DdeName = args[3];
            // Strips surrounding quotes and trailing backslashes, so "C:\Temp\" becomes C:\Temp
            // and later Path.Combine calls add exactly one separator.
            TempPath = args[4].TrimEnd(new[] { '\\', '"' }).TrimStart(new[] { '"' });
            // For instrument 2 this is the executable's folder plus \2.
            MacTempPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), string.Format("{0}", InstrumentNumber));
            ChemStationIni = GetChemStationIni();

            // The section lookup runs only when the ini was found; for instrument 2 the section
            // name is "PCS,2".
            if (ChemStationIni == null || (InstrumentIniSection = ChemStationIni[String.Format("PCS,{0}", InstrumentNumber)]) == null)
            {
                MessageBox.Show("Unable to locate chemstation.ini file.",
                        "DataBrowser", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            ProgramPath = ChemStationIni["PCS"]["Path"].StringValue;
            CorePath = Path.Combine(ProgramPath, "CORE");

            // Instance 3 reads db3.ini from TempPath. Without this file, ExportAndClose,
            // ParameterDataPath and the method are left unset.
            string tempIni = Path.Combine(TempPath, String.Format("db{0}.ini", InstanceNumber));
            if (File.Exists(tempIni))
            {
                Configuration cfg = Configuration.LoadFromFile(tempIni);

                // A missing or non-boolean value leaves ExportAndClose false.
                if (!bool.TryParse(cfg["Action"]["ExportAndClose"].StringValue, out _exportAndClose))
                {
                    _exportAndClose = false;
                }

                ParameterDataPath = cfg["Data"]["Path"].StringValue.TrimEnd(new[] { '\\' });

                Section section = cfg["Method"];
                string filePath = section["Path"].StringValue;
                string fileName = section["File"].StringValue;

                if (fileName != null && filePath != null)
                {
                    string methodName = Path.Combine(filePath, fileName);

                    // The method is kept only when Path and File name an existing directory;
                    // otherwise it becomes null.
                    _methodFileName = !Directory.Exists(methodName) ? null : methodName;
                }
            }

            return true;
        }

        private static Configuration GetChemStationIni()
        {
            // The folders are checked in this order, and the first chemstation.ini found is used.
            string[] directoriesToCheck =
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Agilent Technologies\ChemStation"),
                @"C:\Chem32",
                Environment.GetFolderPath(Environment.SpecialFolder.Windows)
            };

            foreach (string dirName in directoriesToCheck)
            {
                string osirisconf = Path.Combine(dirName, "chemstation.ini");
                if (File.Exists(osirisconf))
                {
                    return Configuration.LoadFromFile(osirisconf);
                }
            }
            return null;
        }

        public void RunMacro(IEnumerable<string> commands, bool minimize = false)
        {
            Logging.Debug(MacTempPath, null);

            // The instance number is part of both file names, so instances that share an
            // instrument folder write separate files.
            string tmpFile = Path.Combine(MacTempPath, String.Format("DB_RUN{0}.TMP", InstanceNumber));
            string macFile = Path.Combine(MacTempPath, String.Format("DB_RUN{0}.MAC", InstanceNumber));

            // Each call adds a random signature line, so two successive macros with the same
            // commands still differ in content.
            Random rnd = new Random();
            List<string> macroFile = new List<string>
            {
                "SR_MacSignature=" + rnd.Next(1, 999999999),
                "Name DataBroTemp",
            };

            // Minimizing needs both the caller's request and the user setting, and the same
            // condition adds the matching RestoreWin after the commands.
            if (minimize && Properties.Settings.Default.MinimizedChemStationCalculation)
            {
                macroFile.Add("MinimizeWin");
            }
            
            macroFile.AddRange(commands);

            if (minimize && Properties.Settings.Default.MinimizedChemStationCalculation)
            {
                macroFile.Add("RestoreWin");
            }

            // DataBroTemp holds the commands. DataBroTempRun runs them with error printing on and
            // window updates switched off for the duration.
            macroFile.Add("EndMacro");
            macroFile.Add("Name DataBroTempRun");
            macroFile.Add("  On Error Print");
            macroFile.Add("  WinUpdate Off");
            macroFile.Add("  DataBroTemp");
            macroFile.Add("  WinUpdate On");
            macroFile.Add("EndMacro");

            // The macro is written in full under the .TMP name and then moved to the .MAC name, so
            // the .MAC file never exists half written. File.Delete does nothing when no .MAC
            // exists yet.
            File.WriteAllLines(tmpFile, macroFile, Encoding.Unicode);
            File.Delete(macFile);
            File.Move(tmpFile, macFile);
        }

        public void OpenSelectedFilesInDataAnalysis(List<DataFileSpace.DataFile> files, bool overlay = false)
        {
            List<string> cmd = new List<string>();

            // Without overlay, the region is cleared first and only the first file gets 0 as its
            // second argument: three files give 0, 1, 1. With overlay, every file gets 1.
            if (!overlay)
            {
                cmd.Add("DelReg SpecReg");
            }

            for (int i = 0; i < files.Count; i++)
            {
                DataFileSpace.DataFile file = files[i];
                cmd.Add("LoadFile \"" + file.FilePath + @"""," + (overlay || i > 0 ? "1" : "0") + ",1");
            }

            Instance.RunMacro(cmd);
        }

        public void LoadMethodDataAnalysis(string method)
        {
            List<string> cmd = new List<string>();

            // Splits the path into a directory with a trailing backslash and a file name, so
            // C:\Methods\A.M becomes LoadMethod "C:\Methods\","A.M".
            cmd.Add("LoadMethod \"" + Path.GetDirectoryName(method) + "\\\",\"" + Path.GetFileName(method) + @"""");

            Instance.RunMacro(cmd);
        }

    }
}
