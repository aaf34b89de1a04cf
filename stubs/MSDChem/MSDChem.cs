// Stand-in for the vendor's run-file readers (namespace Agilent.MassSpectrometry.MSDChem), which no
// registry serves and whose binary formats are the vendor's. Each reader takes its header fields
// from a plain layout of this stand-in's own:
//   *.ch / *.uv: one byte giving the length of the revision text, the revision text (e.g. "179"),
//                then one "Name=Value" line per field;
//   *.ms:        "Name=Value" lines only.
// Every field a reader offers must be present; a file not in this layout throws, as a damaged file
// would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Agilent.MassSpectrometry.MSDChem
{
    public abstract class HeaderFile
    {
        private Dictionary<string, string> _fields;

        protected virtual bool HasRevision => true;

        public void OpenRead(string path)
        {
            var text = File.ReadAllText(path, Encoding.ASCII);
            if (HasRevision)
            {
                if (text.Length == 0 || text[0] > text.Length - 1)
                    throw new InvalidDataException("No revision in " + path);
                text = text.Substring(1 + text[0]);
            }
            _fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = line.IndexOf('=');
                if (equals < 1)
                    throw new InvalidDataException("Damaged header line in " + path + ": " + line);
                _fields[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        protected string Field(string name)
        {
            if (_fields == null)
                throw new InvalidOperationException("File not open");
            if (!_fields.TryGetValue(name, out var value))
                throw new InvalidDataException("Header field missing: " + name);
            return value;
        }
    }

    public class MSDChemDataMSFile : HeaderFile
    {
        protected override bool HasRevision => false;
        public string ActualBarcode => Field("ActualBarcode");
        public string InstrumentName => Field("InstrumentName");
        public string AcquisitionMethod => Field("AcquisitionMethod");
        public string Operator => Field("Operator");
        public string DataName => Field("DataName");
        public string ALSBottle => Field("ALSBottle");
        public DateTime AcqDateTime => System.DateTime.Parse(Field("AcqDateTime"), CultureInfo.InvariantCulture);
    }

    /// <summary>The fields the chromatograph readers share; the vial's type differs by reader.</summary>
    public abstract class GCDataFile : HeaderFile
    {
        public string ActualBarcode => Field("ActualBarcode");
        public string InstrumentName => Field("InstrumentName");
        public string MethodFile => Field("MethodFile");
        public string Operator => Field("Operator");
        public string SampleName => Field("SampleName");
        public string DateTime => Field("DateTime");
    }

    public class GC5890DataFile : GCDataFile
    {
        public GC5890DataFile(int revision)
        {
        }

        public int Vial => int.Parse(Field("Vial"), CultureInfo.InvariantCulture);
    }

    public class GC6890DataFile : GCDataFile
    {
        public string Vial => Field("Vial");
    }

    public class GC7890DataFile : GCDataFile
    {
        public string Vial => Field("Vial");
    }
}
