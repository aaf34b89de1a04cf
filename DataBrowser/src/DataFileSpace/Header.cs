/*
 * Fills one record of sample and acquisition metadata from a data file folder by trying its files
 * in a fixed order. The sources are AcqData/sample_info.xml, then an MS data file, then a .ch or
 * .uv chromatograph file. The first source that succeeds ends the search, except that after a
 * chromatograph file the sampler location is read from the sampler file and sample.xml or
 * sample.mac fill in what they can. The XML readers keep a field's current value when their file
 * lacks it. The finally block always derives the method file name and logs the elapsed time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Agilent.MassSpectrometry.MSDChem;
using DataBrowser.Extensions;

namespace DataBrowser.DataFileSpace
{
  /// <summary>
  /// Fields left unset by the chosen sources keep their defaults: null, zero or DateTime.MinValue.
  /// </summary>
  public class Header
  {
    /// <summary>
    /// Supplies FilePath, the folder every reader searches, and FileName for the log.
    /// </summary>
    private readonly DataFile _dataFile;

    /// <summary>
    /// Set by sample_info.xml, the MS file, the chromatograph file or sample.xml; the constructor's
    /// finally block derives AcquisitionMethodFileName from it.
    /// </summary>
    public string AcquisitionMethodPath;
    public string AcquisitionMethodFileName;
    public string AcquisitionOperator;

    public DateTime AcquisitionTime;
    public string ActualBarcode;
    public string InstrumentName;
    public string Position;
    public string SampleInfo;
    public string SampleName;
    /// <summary>
    /// Holds the sampler bottle number as read; for chromatograph files it is also decoded into
    /// Position as a plate position.
    /// </summary>
    public int Vial;

    public string DaMethodFileName;
    public string DaMethodPath;

    public int SequenceLine;
    public int InjectionCount;

    public double IstdAmount;
    public double SampleAmount;
    public double Dilution;
    public double Multiplier;
    public double ActInjVolume;
    public double InjVolume;

    public Header(DataFile dataFile)
    {
      _dataFile = dataFile;

      // Times the whole constructor, failed sources included; it is stopped in finally so the log
      // line is written even if a reader throws.
      var totaltimer = Stopwatch.StartNew();
      try
      {
        Logging.Info("File: " + dataFile.FileName);

        // 1: sample_info.xml in AcqData
        if (ReadHeaderFromSampleInfoXml()) return;

        // 2: data.ms etc.
        if (ReadHeaderFromMs())
        {
          ReadHeaderFromPrePostIni();
          return;
        }

        // 3: chromatograph files: .ch, .uv
        if (ReadHeaderFromCh())
        {
          // 3.1: WLS1.Sampler.scml
          ReadHeaderFromWlsXml();

          // 3.2: Fall back to sample.xml
          if (ReadHeaderFromSampleXml()) return;

          // 3.3: Fall back to sample.mac
          ReadHeaderFromSampleMac();
        }
      }
      finally
      {
        // Every source sets the method path; the AcqMethod column and Find read the name.
        AcquisitionMethodFileName = Path.GetFileNameWithoutExtension(AcquisitionMethodPath);
        totaltimer.Stop();
        Logging.Info(string.Format(" Header {0}ms", totaltimer.ElapsedMilliseconds));
      }
    }

    /// <summary>
    /// Sets only Position, from the first ActiveSampleLocation row, overwriting the one decoded
    /// from the vial number. It returns false when the file is missing, unreadable or has no rows,
    /// and the constructor ignores that result.
    /// </summary>
    private bool ReadHeaderFromWlsXml()
    {
      var wlsPath = Path.Combine(_dataFile.FilePath, "WLS1.Sampler.scml");
      if (!File.Exists(wlsPath)) return false;

      var dataSet = new DataSet();
      try
      {
        dataSet.ReadXml(wlsPath, XmlReadMode.InferSchema);
      }
      catch (Exception e)
      {
        Logging.Error(" Failed on WlsXml: " + e.Message);
        return false;
      }

      var table = dataSet.Tables["ActiveSampleLocation"];
      if (table == null || table.Rows.Count < 1) return false;

      var row = table.Rows[0];
      // A missing column or a null cell leaves Position unchanged.
      Position = GetValue("LocationString", Position);

      return true;

      T GetValue<T>(string name, T def)
      {
        if (!row.Table.Columns.Contains(name) || row.IsNull(name)) return def;
        return ConvertValue<T>((string) row[name]);
      }

      T ConvertValue<T>(string value)
      {
        // For a string target this returns the text unchanged; other types are converted with the
        // current culture.
        return (T) Convert.ChangeType(value, typeof(T));
      }
    }

    private bool ReadHeaderFromPrePostIni()
    {
      return true;
    }

    /// <summary>
    /// Matches only files directly in the data folder, not in subfolders.
    /// </summary>
    private string[] GetFiles(string pattern)
    {
      return Directory.GetFiles(_dataFile.FilePath, pattern);
    }

    /// <summary>
    /// Several format numbers share the 5890 reader, so it is given the number. An unknown number
    /// yields null, and the dynamic OpenRead call on null then throws inside ReadHeaderFromCh's
    /// try, which returns false.
    /// </summary>
    private object ChromatographFileType(int number)
    {
      switch (number)
      {
        case 8:
        case 30:
        case 108:
        case 130:
        case 138:
          return new GC5890DataFile(number);
        case 81:
        case 181:
          return new GC6890DataFile();
        case 179:
          return new GC7890DataFile();
      }

      return null;
    }

    /// <summary>
    /// Example: a first byte of 2 followed by the characters "81" gives 81. Text that is not a
    /// number, or a read failure, gives -1.
    /// </summary>
    private static int ChromatographFileNumber(string file)
    {
      try
      {
        // Data files begin with the count of characters for the version number (1 byte) followed by characters representing the revision of the file format(variable length).

        using (var stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (var reader = new BinaryReader(stream))
        {
          var bLength = reader.ReadByte();
          return int.TryParse(new string(reader.ReadChars(bLength)), out var val) ? val : -1;
        }
      }
      catch (Exception e)
      {
        Logging.Error(" Failed ChromatographFileNumber");
        Console.WriteLine(e);
      }

      return -1;
    }

    /// <summary>
    /// Tries the invariant culture first and then German formatting; if both fail, time stays at
    /// DateTime.MinValue and the method returns false.
    /// </summary>
    private static bool TryDateTime(string humanReadableDate, out DateTime time)
    {
      // The out parameter must hold a value before the early returns.
      time = DateTime.MinValue;
      try
      {
        DateTime result;
        if (!DateTime.TryParse(humanReadableDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
        {
          // Only tried when the invariant culture rejects the text, for example day-first dotted
          // forms.
          var culture = new CultureInfo("de-DE");
          if (!DateTime.TryParse(humanReadableDate, culture, DateTimeStyles.None, out result))
            return false;
        }

        // ToUniversalTime treats an Unspecified time as local, so 10:00 parsed on a UTC+1 machine
        // is stored as 09:00.
        if (DateTimeKind.Local == result.Kind || DateTimeKind.Unspecified == result.Kind)
          time = result.ToUniversalTime();
        else
          time = result;

        return true;
      }
      catch (Exception e)
      {
        Logging.Error(" Failed DateTime: " + humanReadableDate + " " + e.Message);
        return false;
      }
    }

    /// <summary>
    /// Reads the first Sample row. The constructor only consults it after a chromatograph header,
    /// and success skips sample.mac.
    /// </summary>
    private bool ReadHeaderFromSampleXml()
    {
      var sampleXmlPath = Path.Combine(_dataFile.FilePath, "sample.xml");
      if (!File.Exists(sampleXmlPath)) return false;

      var dataSet = new DataSet();
      try
      {
        dataSet.ReadXml(sampleXmlPath, XmlReadMode.InferSchema);
      }
      catch (Exception e)
      {
        Logging.Error(" Failed on SampleXml: " + e.Message);
        return false;
      }

      var table = dataSet.Tables["Sample"];
      if (table == null || table.Rows.Count < 1) return false;

      var row = table.Rows[0];
      SampleInfo = GetValue("Description", SampleInfo);
      SampleName = GetValue("Name", SampleName);
      AcquisitionMethodPath = GetValue("ACQMethodPath", AcquisitionMethodPath);
      AcquisitionMethodFileName = Path.GetFileNameWithoutExtension(AcquisitionMethodPath);

      return true;

      T GetValue<T>(string name, T def)
      {
        if (!row.Table.Columns.Contains(name) || row.IsNull(name)) return def;
        return ConvertValue<T>((string) row[name]);
      }

      T ConvertValue<T>(string value)
      {
        return (T) Convert.ChangeType(value, typeof(T));
      }
    }

    /// <summary>
    /// Returns true even when no line matches, which sets SampleInfo to an empty string.
    /// </summary>
    private bool ReadHeaderFromSampleMac()
    {
      var sampleSequenceMac = Path.Combine(_dataFile.FilePath, "sample.mac");
      if (!File.Exists(sampleSequenceMac)) return false;

      // The trailing space is part of the key, so only lines with that exact prefix and separator
      // count.
      const string key = "RPTSAMPLEINFO ";
      var sampleInfoLines = File.ReadAllLines(sampleSequenceMac)
        .Where(l => l.StartsWith(key))
        .Select(l => l.Substring(key.Length).UnQuote()).ToList();

      var sb = new System.Text.StringBuilder();
      // A line ending in a backslash is joined to the next without a newline, and the backslash is
      // kept: "a\" and "b" become "a\b" plus a newline.
      sampleInfoLines.ForEach(l => sb.Append(l + (l.EndsWith("\\") ? "" : Environment.NewLine)));
      SampleInfo = sb.ToString();
      return true;
    }

    /// <summary>
    /// The file stores name/value pairs as Field rows, so each property is looked up by its Name
    /// rather than by column.
    /// </summary>
    private bool ReadHeaderFromSampleInfoXml()
    {
      var sampleInfoXmlPath = Path.Combine(_dataFile.FilePath, "AcqData", "sample_info.xml");
      if (!File.Exists(sampleInfoXmlPath)) return false;

      var dataSet = new DataSet();
      try
      {
        dataSet.ReadXml(sampleInfoXmlPath, XmlReadMode.InferSchema);
      }
      catch (Exception e)
      {
        Logging.Error(" Failed MassHunter sample_info.xml " + e.Message);

        return false;
      }

      var table = dataSet.Tables["Field"];
      if (table == null || table.Rows.Count < 1) return false;

      SampleInfo = GetValue("Comment", SampleInfo);
      SampleName = GetValue("Sample Name", SampleName);
      AcquisitionMethodPath = GetValue("Method", AcquisitionMethodPath);
      AcquisitionOperator = GetValue("OperatorName", AcquisitionOperator);
      // Converted with the current culture and, unlike TryDateTime, not shifted to UTC.
      AcquisitionTime = GetValue("AcqTime", AcquisitionTime);
      ActualBarcode = GetValue("Barcode", ActualBarcode);
      AcquisitionMethodPath = GetValue("Method", AcquisitionMethodPath);
      InstrumentName = GetValue("InstrumentName", InstrumentName);
      Position = GetValue("Sample Position", Position);
      Vial = GetValue("Vial", Vial);

      return true;

      T GetValue<T>(string name, T def)
      {
        // Takes the first row whose Name matches; no match or a null Value keeps the current field
        // value.
        var fieldRow = table.Select("Name='" + name + "'").FirstOrDefault();
        if (fieldRow == null) return def;

        if (fieldRow.IsNull("Value")) return def;
        return ConvertValue<T>((string) fieldRow["Value"]);
      }

      T ConvertValue<T>(string value)
      {
        return (T) Convert.ChangeType(value, typeof(T));
      }
    }

    /// <summary>
    /// Patterns are searched .ch before .uv. SelectMany and FirstOrDefault are lazy, so files are
    /// opened only until one has a parseable format number.
    /// </summary>
    private bool ReadHeaderFromCh()
    {
      // find files.
      var fileList = new List<string> {"*.ch", "*.uv"};

      var fileTypes = fileList.SelectMany(GetFiles);
      var chfile =
        (from file in fileTypes
          let number = ChromatographFileNumber(file)
          where number > -1
          select new {number, file}).FirstOrDefault();

      if (chfile == null) return false;

      // read header from chromatograph files.
      try
      {
        // dynamic lets the differing reader classes be used through the same member names.
        dynamic ch = ChromatographFileType(chfile.number);
        ch.OpenRead(chfile.file);

        ActualBarcode = ch.ActualBarcode;

        InstrumentName = ch.InstrumentName;
        AcquisitionMethodPath = ch.MethodFile;
        AcquisitionOperator = ch.Operator;

        SampleName = ch.SampleName;
        // A reader may report the vial as text; a failed parse leaves Vial at 0.
        if (ch.Vial is string)
          int.TryParse(ch.Vial, out Vial);
        else
          Vial = ch.Vial;

        // Vial 0 decodes to plate 0, so Position becomes "0".
        Position = GetSamplePositionStringFromNumber(Vial);
        if (!TryDateTime(ch.DateTime, out AcquisitionTime))
        {
          // Fallback when the stored date text fails both cultures; this is a local file time, not
          // UTC.
          AcquisitionTime = File.GetLastWriteTime(chfile.file);
        }

        return true;
      }
      catch (Exception)
      {
        Logging.Error(" Failed " + Path.GetFileName(chfile.file));
      }

      return false;
    }

    /// <summary>
    /// Takes the first file of the first pattern that matches; "msd?.ms" matches one character
    /// after "msd".
    /// </summary>
    private bool ReadHeaderFromMs()
    {
      var msFile =
        new List<string>
          {
            "data.ms",
            "msd?.ms",
            "datasim.ms",
            "snapshot.ms"
          }
        .SelectMany(GetFiles)
        .FirstOrDefault();

      if (msFile == null) return false;

      // read header from ms file
      try
      {
        var ms = new MSDChemDataMSFile();
        ms.OpenRead(msFile);
        ActualBarcode = ms.ActualBarcode;
        InstrumentName = ms.InstrumentName;
        AcquisitionMethodPath = ms.AcquisitionMethod;
        AcquisitionOperator = ms.Operator;
        SampleName = ms.DataName;
        // A non-numeric bottle leaves Vial at 0. Position is the plain number here, not a decoded
        // plate position.
        int.TryParse(ms.ALSBottle, out Vial);
        Position = $@"{Vial}";
        AcquisitionTime = ms.AcqDateTime;

        return true;
      }
      catch (Exception)
      {
        Logging.Error(" Failed " + Path.GetFileName(msFile));
      }

      return false;
    }

    /// <summary>
    /// The number packs plate, row and column: plate = n / 4096, row = (n % 4096) / 64 + 1, column
    /// = n % 64 + 1. Example: 8325 = 2 * 4096 + 133, and 133 = 2 * 64 + 5, so this gives "P2-C6",
    /// or "C-06" in short format. 65535 gives an empty string.
    /// </summary>
    public static string GetSamplePositionStringFromNumber(int samplePos, bool shortFormat = false)
    {
      if (samplePos == 65535) return "";

      try
      {
        var nPlateNumber = PlatePosGetPlateNum(samplePos);
        var chPlateRow = (char) ('A' + PlatePosGetRow(samplePos) - 1);
        var nPlateColumn = PlatePosGetColumn(samplePos);

        // A number below 4096 or past plate 99 is not a plate position: -1 stays "-1", other
        // negatives give "invalid", and the rest print as the plain number.
        if (nPlateNumber <= 0)
          return samplePos == -1 ? "-1" : samplePos < 0 ? "invalid" : $@"{samplePos}";

        return shortFormat
          ? $@"{chPlateRow}-{nPlateColumn:00}"
          : $@"P{nPlateNumber}-{chPlateRow}{nPlateColumn}";
      }
      catch
      {
        Logging.Error(" Failed " + samplePos);
        return "";
      }
    }

    /// <summary>
    /// A plate outside 0 to 99 is reported as 0, which the caller treats as no plate.
    /// </summary>
    private static int PlatePosGetPlateNum(int nPlatePosNumber)
    {
      var nPlateNumber = 0;

      nPlateNumber = nPlatePosNumber / 4096;
      if (nPlateNumber > 99 || nPlateNumber < 0)
        nPlateNumber = 0;

      return nPlateNumber;
    }

    private static int PlatePosGetColumn(int nPlatePosNumber)
    {
      var nPlateNumber = 0;
      var nPlateColumn = 0;

      nPlateNumber = nPlatePosNumber / 4096;
      // Column stays 0 unless the plate is 1 to 99, matching the plate check.
      if (nPlateNumber > 0 && nPlateNumber <= 99)
      {
        nPlatePosNumber = nPlatePosNumber % 4096;
        nPlateColumn = 1 + nPlatePosNumber % 64;
      }

      return nPlateColumn;
    }

    private static int PlatePosGetRow(int nPlatePosNumber)
    {
      var nPlateNumber = 0;
      var nPlateRow = 0;

      nPlateNumber = nPlatePosNumber / 4096;
      // Row stays 0 unless the plate is 1 to 99; 64 positions make one row, so the remainder of
      // 4096 divided by 64 gives the row.
      if (nPlateNumber > 0 && nPlateNumber <= 99)
      {
        nPlatePosNumber = nPlatePosNumber % 4096;
        nPlateRow = 1 + nPlatePosNumber / 64;
      }

      return nPlateRow;
    }
  }
}
