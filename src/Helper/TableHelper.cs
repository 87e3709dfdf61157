/*
 * Exports chosen sheets of a spreadsheet file to a JSON file of their cell texts. The file is
 * loaded into a temporary spread control, which the using block disposes on every return path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FarPoint.Win.Spread;
using Newtonsoft.Json;

namespace Helper
{
    public static class TableHelper
    {
        /// <summary>
        /// Writes folder/&lt;spreadFile name&gt;.json: { "Sheet": [[row 0 cell texts], ...], ... } for
        /// the named sheets. False when the file can't be opened or a sheet is missing.
        /// </summary>
        public static bool ConvertJsonFile(string spreadFile, List<string> sheetNames, string folder)
        {
            using (var spread = new FpSpread())
            {
                if (!spread.Open(spreadFile))
                    return false;
                var data = new Dictionary<string, string[][]>();
                foreach (string name in sheetNames)
                {
                    SheetView sv = spread.Sheets[name];
                    // A missing sheet ends the export before anything is written, so no partial
                    // JSON file is produced.
                    if (sv == null)
                        return false;
                    // Every row and column is exported as cell Text, empty cells included, so each
                    // sheet's arrays are rectangular.
                    data[name] = Enumerable.Range(0, sv.RowCount)
                        .Select(r => Enumerable.Range(0, sv.ColumnCount).Select(c => sv.Cells[r, c].Text).ToArray())
                        .ToArray();
                }
                string path = Path.Combine(folder, Path.GetFileNameWithoutExtension(spreadFile) + ".json");
                File.WriteAllText(path, JsonConvert.SerializeObject(data));
                return true;
            }
        }
    }
}
