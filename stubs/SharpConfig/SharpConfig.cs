// Stand-in for the SharpConfig library, which no registry serves here: reads and writes ordinary
// INI files ([Section] lines, Key=Value lines, full-line comments with ; or #), with the members the
// project calls. A section or setting asked for by name is made when missing, so it reads as empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SharpConfig
{
    public class Configuration
    {
        private readonly List<Section> _sections = new List<Section>();

        public Section this[string name]
        {
            get
            {
                var section = _sections.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                if (section == null)
                    _sections.Add(section = new Section(name));
                return section;
            }
        }

        public static Configuration LoadFromFile(string fileName)
        {
            return LoadFromString(File.ReadAllText(fileName));
        }

        public static Configuration LoadFromString(string source)
        {
            var config = new Configuration();
            var section = config[""];
            foreach (var rawLine in source.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("["))
                {
                    var end = line.IndexOf(']');
                    // A malformed line throws FormatException in this stub, whereas SharpConfig
                    // itself throws its own ParserException.
                    if (end < 0)
                        throw new FormatException("Section not closed: " + line);
                    section = config[line.Substring(1, end - 1).Trim()];
                    continue;
                }
                var equals = line.IndexOf('=');
                if (equals < 0)
                    throw new FormatException("Setting without '=': " + line);
                section[line.Substring(0, equals).Trim()].StringValue = line.Substring(equals + 1).Trim();
            }
            return config;
        }

        public void SaveToFile(string fileName)
        {
            var text = new StringBuilder();
            foreach (var section in _sections.Where(s => s.Settings.Count > 0))
            {
                if (section.Name.Length > 0)
                    text.AppendLine("[" + section.Name + "]");
                foreach (var setting in section.Settings)
                    text.AppendLine(setting.Name + "=" + setting.StringValue);
                text.AppendLine();
            }
            File.WriteAllText(fileName, text.ToString());
        }
    }

    public class Section
    {
        internal readonly List<Setting> Settings = new List<Setting>();

        internal Section(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Setting this[string name]
        {
            get
            {
                var setting = Settings.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                if (setting == null)
                    Settings.Add(setting = new Setting(name));
                return setting;
            }
        }
    }

    public class Setting
    {
        internal Setting(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string StringValue { get; set; } = "";

        /// <summary>Throws FormatException when the value is not a whole number.</summary>
        public int IntValue => int.Parse(StringValue, CultureInfo.InvariantCulture);
    }
}
