// Stand-in for the workstation's register library (namespace Agilent.ChemStation.Util.DopFacade),
// which no registry serves and whose binary format is the vendor's. It reads a register from a
// plain text form of its own, one statement a line:
//   OBJ                          starts the next object (objects count from 1)
//   NDR <name> T <text>          a header value that is text
//   NDR <name> N <number>        a header value that is a number (read back as double)
//   TAB <name>                   starts a table of the current object
//   COLS <name>:<type>|...       its columns; type is int, short, double, bool or string
//   ROW <value>|<value>|...      one row, a value for each column
// Blank lines and lines starting with ';' are skipped. Anything else, or a row that does not fit
// its columns, throws, as a damaged register would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Agilent.ChemStation.Util.DopFacade
{
    public class Reg : IDisposable
    {
        private readonly List<Obj> _objs = new List<Obj>();
        private bool _locked;

        public Reg(string name)
        {
        }

        public int NumObjs => _objs.Count;

        public void Lock(bool wait)
        {
            _locked = true;
        }

        public void Unlock()
        {
            _locked = false;
        }

        public void LoadObj(string file, int first, int count)
        {
            if (!_locked)
                throw new InvalidOperationException("Register not locked");
            Obj obj = null;
            Tab tab = null;
            var lineNumber = 0;
            foreach (var line in File.ReadAllLines(file))
            {
                lineNumber++;
                if (line.Trim().Length == 0 || line.StartsWith(";"))
                    continue;
                var parts = line.Split(new[] { ' ' }, 2);
                var rest = parts.Length > 1 ? parts[1] : "";
                if (parts[0] != "OBJ" && obj == null)
                    throw Damaged(file, lineNumber);
                switch (parts[0])
                {
                    case "OBJ":
                        _objs.Add(obj = new Obj(_objs.Count + 1));
                        tab = null;
                        break;
                    case "NDR":
                        var ndr = rest.Split(new[] { ' ' }, 3);
                        if (ndr.Length < 3 || (ndr[1] != "T" && ndr[1] != "N"))
                            throw Damaged(file, lineNumber);
                        obj.Ndrs[ndr[0]] = new Ndr(ndr[1] == "T" ? ndr[2] : (object)double.Parse(ndr[2], CultureInfo.InvariantCulture));
                        break;
                    case "TAB":
                        obj.Tabs[rest.Trim()] = tab = new Tab();
                        break;
                    case "COLS":
                        if (tab == null)
                            throw Damaged(file, lineNumber);
                        foreach (var col in rest.Split('|'))
                        {
                            var nameType = col.Split(':');
                            if (nameType.Length != 2 || !Tab.Types.ContainsKey(nameType[1]))
                                throw Damaged(file, lineNumber);
                            tab.ColNames.Add(nameType[0]);
                            tab.ColTypes.Add(nameType[1]);
                        }
                        break;
                    case "ROW":
                        var values = rest.Split('|');
                        if (tab == null || values.Length != tab.ColNames.Count)
                            throw Damaged(file, lineNumber);
                        tab.RowValues.Add(values.Select((v, i) => Tab.Types[tab.ColTypes[i]](v)).ToArray());
                        break;
                    default:
                        throw Damaged(file, lineNumber);
                }
            }
        }

        private static Exception Damaged(string file, int lineNumber)
        {
            return new InvalidDataException($"Damaged register {file} at line {lineNumber}");
        }

        /// <summary>Objects count from 1.</summary>
        public Obj ExtractObj(int index)
        {
            return _objs[index - 1];
        }

        public void Dispose()
        {
            _objs.Clear();
        }
    }

    public class Obj
    {
        internal readonly Dictionary<string, Ndr> Ndrs = new Dictionary<string, Ndr>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, Tab> Tabs = new Dictionary<string, Tab>(StringComparer.OrdinalIgnoreCase);

        internal Obj(int index)
        {
            ObjIndex = index;
        }

        public int ObjIndex { get; }

        public Tab ExtractTab(string name)
        {
            if (!Tabs.TryGetValue(name, out var tab))
                throw new KeyNotFoundException($"Table {name} not found");
            return tab;
        }

        public Ndr ndr(string name)
        {
            if (!Ndrs.TryGetValue(name, out var value))
                throw new KeyNotFoundException($"Header value {name} not found");
            return value;
        }
    }

    public class Ndr
    {
        internal Ndr(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class Tab
    {
        internal static readonly Dictionary<string, Func<string, object>> Types = new Dictionary<string, Func<string, object>>
        {
            ["int"] = v => int.Parse(v, CultureInfo.InvariantCulture),
            ["short"] = v => short.Parse(v, CultureInfo.InvariantCulture),
            ["double"] = v => double.Parse(v, CultureInfo.InvariantCulture),
            ["bool"] = v => bool.Parse(v),
            ["string"] = v => v,
        };

        internal readonly List<string> ColNames = new List<string>();
        internal readonly List<string> ColTypes = new List<string>();
        internal readonly List<object[]> RowValues = new List<object[]>();

        public int Rows => RowValues.Count;

        public int Cols => ColNames.Count;

        /// <summary>Columns count from 1.</summary>
        public string GetColName(int col)
        {
            return ColNames[col - 1];
        }

        /// <summary>Rows and columns count from 1.</summary>
        public object this[int row, int col] => RowValues[row - 1][col - 1];
    }
}
