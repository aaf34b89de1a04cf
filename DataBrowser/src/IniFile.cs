/*
 * Keeps no parsed state between calls: each read loads the whole file anew, and each write loads
 * it, sets one value and saves it at once, so every call costs a full load and, for writes, a full
 * save. Typed reads and writes go through the string ones.
 */
using System;
using System.Globalization;
using System.IO;
using SharpConfig;

namespace DataBrowser
{
    /// <summary>
    /// A run's own ini file. Values are read with a default for a missing file, key or unreadable
    /// value; each write goes to the file at once.
    /// </summary>
    public class IniFile
    {
        private readonly string _fileName;

        public IniFile(string fileName)
        {
            _fileName = fileName;
        }

        public string GetIniValueString(string section, string key, string defaultValue)
        {
            if (!File.Exists(_fileName))
                return defaultValue;
            var config = Configuration.LoadFromFile(_fileName);
            var value = config[section][key].StringValue;
            // An empty value counts as missing and gives the default.
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public bool GetIniValueBool(string section, string key, bool defaultValue)
        {
            // With a null default, a missing key makes TryParse fail, so the bool default comes
            // back; text other than True or False in any case does the same.
            return bool.TryParse(GetIniValueString(section, key, null), out var value) ? value : defaultValue;
        }

        public DateTime GetIniValueDateTime(string section, string key, DateTime defaultValue)
        {
            // The invariant sortable "s" form that the DateTime write produces parses back here to
            // the same value.
            return DateTime.TryParse(GetIniValueString(section, key, null), CultureInfo.InvariantCulture, DateTimeStyles.None, out var value) ? value : defaultValue;
        }

        public void WriteIniValue(string section, string key, string value)
        {
            // With no file yet, the write starts from an empty configuration and so creates the
            // file.
            var config = File.Exists(_fileName) ? Configuration.LoadFromFile(_fileName) : new Configuration();
            config[section][key].StringValue = value;
            config.SaveToFile(_fileName);
        }

        public void WriteIniValue(string section, string key, bool value)
        {
            WriteIniValue(section, key, value.ToString());
        }

        public void WriteIniValue(string section, string key, DateTime value)
        {
            WriteIniValue(section, key, value.ToString("s", CultureInfo.InvariantCulture));
        }
    }
}
