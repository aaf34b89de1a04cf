/*
 * Copies a table of a ChemStation data object into a list of typed rows. TransferTable makes one T
 * per table row, then fills each field tagged with DopAttribute from the column whose name matches
 * it, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Agilent.ChemStation.Util.DopFacade;

namespace DataBrowser.Register
{
    public class DopAttribute : Attribute
    {
        /// <summary>
        /// Name overrides the column to read; null or whitespace means the field's own name is
        /// used.
        /// </summary>
        public DopAttribute(string name)
        {
            Name = name;
        }

        public DopAttribute()
        {
            Name = null;
        }

        public string Name { get; set; }
    }

    public class Importer
    {
        public const int ExternalLinkOffset = 1;
        public const int InternalLinkOffset = 2;

        public static bool TransferTable<T>(string registry, Obj obj, string table, List<T> list)
        {
            Tab tab;

            try
            {
                // On failure only a warning is logged and false returned, and no rows are added.
                tab = obj.ExtractTab(table);
            }
            catch (Exception ex)
            {
                Logging.Warning($"Unable to load table: {table} from {registry}[{obj.ObjIndex}]. Error {ex.Message}");
                return false;
            }

            for (var i = 0; i < tab.Rows; i++)
            {
                // T needs a parameterless constructor and an Index member, set to the 0-based row
                // number.
                dynamic item = Activator.CreateInstance(typeof(T));
                item.Index = i;
                list.Add(item);
            }

            var colNames = new Dictionary<string, int>();
            for (var i = 1; i <= tab.Cols; i++)
            {
                // Columns are 1-based. If two names match after upper-casing, the later column
                // wins.
                colNames[tab.GetColName(i).ToUpper()] = i;
            }

            // Private fields are included, so PeakSum._iSignal is filled from column SIGNAL.
            foreach (var fi in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                var att = (DopAttribute)fi.GetCustomAttributes(typeof(DopAttribute), false).FirstOrDefault();

                if (att == null)
                {
                    continue;
                }

                var n = String.IsNullOrWhiteSpace(att.Name) ? fi.Name : att.Name;
                if (!colNames.ContainsKey(n.ToUpper()))
                {
                    continue;
                }

                var col = colNames[n.ToUpper()];
                if (col < ExternalLinkOffset)
                {
                    continue;
                }

                for (var i = 0; i < tab.Rows; i++)
                {
                    // Table rows start at ExternalLinkOffset, so list item i comes from table row
                    // i + 1.
                    fi.SetValue(list[i], tab[ExternalLinkOffset + i, col]);
                }
            }

            return true;
        }
    }
}
