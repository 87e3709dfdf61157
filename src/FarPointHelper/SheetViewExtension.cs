using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace FarPointHelper
{
    /// <summary>
    /// Extension methods; a Point holds X = row, Y = column.
    /// </summary>
    public static class SheetViewExtension
    {
        /// <summary>
        /// Translation.txt beside the assembly: one text per line, its languages tab-separated
        /// in LanguageEnum order.
        /// </summary>
        private static readonly Lazy<List<string[]>> _table = new Lazy<List<string[]>>(() => File
            .ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(SheetViewExtension).Assembly.Location), "Translation.txt"), Encoding.UTF8)
            .Select(line => line.Split('\t')).ToList());

        public static Point FindCellTagPoint(this SheetView sv, string tag)
        {
            foreach (var (p, cell) in Block(sv, 0, 0, -1, -1))
            {
                if (cell.Tag?.ToString() == tag)
                    return p;
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Tag → cell for the tagged cells in the block; -1 for row2/col2 means the last row/column.
        /// </summary>
        public static Dictionary<string, Cell> FindTagCellDic(this SheetView sv, int row1, int col1, int row2, int col2)
        {
            var dic = new Dictionary<string, Cell>();
            foreach (var (p, cell) in Block(sv, row1, col1, row2, col2))
            {
                string tag = cell.Tag?.ToString();
                if (!string.IsNullOrEmpty(tag))
                    dic[tag] = cell;
            }
            return dic;
        }

        public static Dictionary<Point, string> getFormulaCell(this SheetView sv)
        {
            return Block(sv, 0, 0, -1, -1).Where(pc => !string.IsNullOrEmpty(pc.cell.Formula)).ToDictionary(pc => pc.p, pc => pc.cell.Formula);
        }

        /// <summary>
        /// Removes the formulas of those cells, keeping their values.
        /// </summary>
        public static void clearFormula(this SheetView sv, Dictionary<Point, string> formulaDic)
        {
            foreach (Point p in formulaDic.Keys)
                sv.Cells[p.X, p.Y].Formula = "";
        }

        public static Dictionary<Point, ICellType> getCellType(this SheetView sv)
        {
            return Block(sv, 0, 0, -1, -1).Where(pc => pc.cell.CellType != null).ToDictionary(pc => pc.p, pc => pc.cell.CellType);
        }

        /// <summary>
        /// Replaces those cells' values by their shown text.
        /// </summary>
        public static void assignCellText(this SheetView sv, Dictionary<Point, ICellType> cellTypeDic)
        {
            foreach (Point p in cellTypeDic.Keys)
                sv.Cells[p.X, p.Y].Value = sv.Cells[p.X, p.Y].Text;
        }

        /// <summary>
        /// Looks the text up in column fromLanguage of the translation table and returns column
        /// toLanguage; unknown text is returned unchanged. whole false: each line on its own.
        /// </summary>
        public static string TranslateTextSpread(this string text, int fromLanguage, int toLanguage, bool whole)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            if (whole)
                return Translate(text, fromLanguage, toLanguage);
            return string.Concat(Regex.Split(text, "(\r\n|\r|\n)").Select(line => Translate(line, fromLanguage, toLanguage)));
        }

        private static string Translate(string text, int fromLanguage, int toLanguage)
        {
            string key = text.Trim();
            string[] row = _table.Value.FirstOrDefault(r => r.Length > Math.Max(fromLanguage, toLanguage) && r[fromLanguage] == key);
            return row == null ? text : row[toLanguage];
        }

        private static IEnumerable<(Point p, Cell cell)> Block(SheetView sv, int row1, int col1, int row2, int col2)
        {
            if (row2 == -1)
                row2 = sv.RowCount - 1;
            if (col2 == -1)
                col2 = sv.ColumnCount - 1;
            for (int r = row1; r <= row2; r++)
            {
                for (int c = col1; c <= col2; c++)
                    yield return (new Point(r, c), sv.Cells[r, c]);
            }
        }
    }
}
