/*
 * Stores user-scoped settings as an indented XML file in the common application data folder. Both
 * the folder and the root element are named by the assembly's product name. The file name depends
 * on ChemStationMultitechnique.InstrumentNumber, so loading before the arguments are parsed uses
 * instrument 0. Values are written in name order and read back in that same order, one element
 * after another. When the file is absent or unreadable, defaults are returned and errors are
 * logged, not thrown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DataBrowser
{
    internal class MySettingsProvider : SettingsProvider
    {
        public MySettingsProvider() : base()
        {
        }


        public override string ApplicationName
        {
            // Read from the executable's version resource on every call; assignments are ignored.
            get { return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName; }
            set { }
        }

        private string GetSavingPath
        {
            get
            {
                // Instrument 1 uses settings.config and instrument 2 uses settings2.config. Before
                // parsing, InstrumentNumber is 0, so settings0.config is used.
                string insnum = ChemStationMultitechnique.InstrumentNumber == 1 ? "" : String.Format("{0}", ChemStationMultitechnique.InstrumentNumber);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationName, "settings" + insnum + ".config");
            }
        }

        public override void Initialize(string name, NameValueCollection col)
        {
            // The name passed in by the settings system is replaced with ApplicationName.
            base.Initialize(ApplicationName, col);
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection propvals)
        {
            string directoryName = Path.GetDirectoryName(GetSavingPath);

            if (!Directory.Exists(directoryName))
            {
                Logging.Info("Settings directory does not exist, creating it");

                // A failure here is only logged; the write below then fails and is logged as well.
                try
                {
                    Directory.CreateDirectory(directoryName);
                }
                catch (Exception ex)
                {
                    Logging.Error("Failed to create directory " + directoryName);
                    Logging.Error("Exception", ex);
                }
            }

            try
            {
                // Iterate through the settings to be stored
                using (XmlTextWriter wr = new XmlTextWriter(GetSavingPath, Encoding.Unicode))
                {
                    wr.Formatting = Formatting.Indented;
                    wr.Indentation = 1;
                    wr.IndentChar = '\t';

                    wr.WriteStartDocument();
                    wr.WriteStartElement(ApplicationName);

                    // Written in name order, the order GetPropertyValues reads them in.
                    foreach (SettingsPropertyValue propval in propvals.Cast<SettingsPropertyValue>().OrderBy(v => v.Name))
                    {
                        // Application-scoped settings and settings with a null serialized value
                        // produce no element.
                        if (IsUserScoped(propval.Property))
                        {
                            if (propval.SerializedValue != null)
                            {
                                wr.WriteStartElement(propval.Name);
                                wr.WriteValue(propval.SerializedValue);
                                wr.WriteEndElement();
                            }
                        }
                    }
                    wr.WriteEndElement();
                    wr.WriteEndDocument();
                }
            }
            catch (Exception exception)
            {
                Logging.Error("Unable to save settings", exception);
            }
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context,
                                                                          SettingsPropertyCollection props)
        {
            // Create new collection of values
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();

            // Iterate through the settings to be retrieved
            foreach (var entry in props)
            {
                // Each value starts unmodified and holds its property's default, which is what
                // gets returned if nothing below overrides it.
                SettingsPropertyValue value = new SettingsPropertyValue((SettingsProperty) entry);
                value.IsDirty = false;
                values.Add(value);
            }

            if (! File.Exists(GetSavingPath))
            {
                Logging.Debug("Settings file does not exist (yet) - returning default values");
                return values;
            }

            try
            {
                using (XmlTextReader reader = new XmlTextReader(GetSavingPath))
                {
                    // With no resolver, references to external resources in the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    // Whitespace between elements is skipped, so each read starts at an element.
                    reader.WhitespaceHandling = WhitespaceHandling.None;

                    try
                    {
                        // Elements are read in name order, so the file must follow the order in
                        // which it was written. A value whose element does not match keeps its
                        // default.
                        reader.ReadStartElement(ApplicationName);
                        foreach (SettingsPropertyValue value in values.Cast<SettingsPropertyValue>().OrderBy(v => v.Name))
                        {
                            if (IsUserScoped(value.Property))
                            {
                                try
                                {
                                    // An empty element reads as an empty value.
                                    value.SerializedValue = reader.ReadElementContentAsObject(value.Name, "");
                                    // Marks the value as not yet deserialized, so the property
                                    // value is built from the text just read when it is next
                                    // accessed.
                                    value.Deserialized = false;
                                }
                                catch (XmlException exception)
                                {
                                    Logging.Error("Failed to read value from settings file", exception);
                                }
                            }
                        }
                        
                        reader.ReadEndElement();
                    }
                    catch (XmlException exception)
                    {
                        // A wrong root or end element stops reading here. Values already assigned
                        // keep what was read, and the rest stay at their defaults.
                        Logging.Error("Failed to read section from settings file", exception);
                    }
                }
            } catch (Exception exception)
            {
                Logging.Error("Failed to read settings file", exception);
                
                // defaults will be returned
            }

            return values;
        }


        private bool IsUserScoped(SettingsProperty prop)
        {
            foreach (var attr in prop.Attributes)
            {
                DictionaryEntry de = (DictionaryEntry)attr;
                // Compares the exact attribute type, so a subclass of UserScopedSettingAttribute
                // does not count. Attributes is enumerated as DictionaryEntry pairs.
                if (de.Value.GetType() == typeof(UserScopedSettingAttribute))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
