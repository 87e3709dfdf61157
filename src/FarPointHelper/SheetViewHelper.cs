using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using DataShared;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using InterfaceHelper;

namespace FarPointHelper
{
    public static class SheetViewHelper
    {
        public static void UnprotectSpread(FpSpread spread)
        {
            for (int i = 0; i < spread.Sheets.Count; i++)
                spread.Sheets[i].Protect = false;
        }

        /// <summary>
        /// Rewrites the XML file without indentation or whitespace-only text.
        /// </summary>
        public static void TrimXMLFile(string path)
        {
            XDocument.Load(path, LoadOptions.None).Save(path, SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Column Tag → column index, for the tagged columns from startColumn on.
        /// </summary>
        public static Dictionary<string, int> FindColumnHeaderTagDicEx(SheetView sv, int startColumn)
        {
            var dic = new Dictionary<string, int>();
            for (int c = startColumn; c < sv.ColumnCount; c++)
            {
                string tag = sv.Columns[c].Tag?.ToString();
                if (!string.IsNullOrEmpty(tag))
                    dic[tag] = c;
            }
            return dic;
        }

        /// <summary>
        /// The items of the cell's combo box type: Display without its "(code)", Value from
        /// ItemData (the index where ItemData has none). selectedIdx: the item whose Value is the
        /// cell value's text, else -1.
        /// </summary>
        public static List<CBData> getDataList(Cell cell, out int selectedIdx)
        {
            var cct = (ComboBoxCellType)cell.CellType;
            var dataList = new List<CBData>();
            for (int i = 0; i < cct.Items.Length; i++)
                dataList.Add(new CBData(DropCode(cct.Items[i]), i < cct.ItemData.Length ? cct.ItemData[i] : i.ToString()));
            string value = cell.Value?.ToString();
            selectedIdx = dataList.FindIndex(d => d.Value == value);
            return dataList;
        }

        public static List<CBData> getDataList(Cell cell)
        {
            return getDataList(cell, out int selectedIdx);
        }

        /// <summary>
        /// Parses "(1) Low, *(2) High": comma-separated items, Value = index; a leading "*" marks
        /// the selected item (none → 0); keepCode false drops the "(code)" from Display.
        /// </summary>
        public static List<CBData> getDataList(string list, out int selectedIdx, bool keepCode = true)
        {
            var dataList = new List<CBData>();
            selectedIdx = 0;
            foreach (string entry in list.convertStList())
            {
                string item = entry;
                if (item.StartsWith("*"))
                {
                    selectedIdx = dataList.Count;
                    item = item.Substring(1).Trim();
                }
                dataList.Add(new CBData(keepCode ? item : DropCode(item), dataList.Count.ToString()));
            }
            return dataList;
        }

        /// <summary>
        /// Sets the cell value to the number the text parses to; other text leaves the cell as is.
        /// </summary>
        public static void ValueAssignment(Cell cell, string text)
        {
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                cell.Value = value;
        }

        public static bool IsAvailable(Cell cell)
        {
            string value = cell.Value?.ToString();
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static string DropCode(string item)
        {
            item = item.Trim();
            if (item.StartsWith("(") && item.Contains(")"))
                item = item.Substring(item.IndexOf(')') + 1).Trim();
            return item;
        }
    }
}
