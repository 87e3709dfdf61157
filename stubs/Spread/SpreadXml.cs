// Stand-in for the Spread spreadsheet control: it keeps the sheet model, reads and writes it as
// XML of its own and shows it in a plain designer window; it computes no formulas and draws no grid.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The saved form: Spread/Sheet, with Column, Head (column header cell) and Cell children.
    /// Only columns and cells that differ from the defaults are written. A value keeps its type
    /// (type = its TypeCode name) and its invariant text; a cell type keeps its properties.
    /// </summary>
    internal static class SpreadXml
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static XDocument Write(IEnumerable<SheetView> sheets) =>
            new XDocument(new XElement("Spread", sheets.Select(WriteSheet)));

        /// <summary>The sheets in the stream; throws when it holds none.</summary>
        internal static List<SheetView> Read(Stream stream)
        {
            var root = XDocument.Load(stream).Root;
            var sheets = root.Name == "Spread" ? root.Elements("Sheet").Select(ReadSheet).ToList() : new List<SheetView>();
            return sheets.Count > 0 ? sheets : throw new FormatException("No sheets");
        }

        internal static XElement WriteSheet(SheetView sv)
        {
            var x = new XElement("Sheet", new XAttribute("name", sv.SheetName), new XAttribute("rows", sv.RowCount),
                new XAttribute("columns", sv.ColumnCount), new XAttribute("frozen", sv.FrozenColumnCount),
                new XAttribute("visible", sv.Visible), new XAttribute("protect", sv.Protect),
                new XAttribute("zoom", sv.ZoomFactor), new XAttribute("headerRows", sv.ColumnHeader.RowCount));
            foreach (var c in sv.Columns.Map.Values.Where(c => !c.Visible || c.Tag != null).OrderBy(c => c.Index))
                x.Add(new XElement("Column", new XAttribute("index", c.Index), Attr("tag", c.Tag),
                    c.Visible ? null : new XAttribute("visible", false)));
            WriteCells(x, "Head", sv.ColumnHeader.Cells);
            WriteCells(x, "Cell", sv.Cells);
            return x;
        }

        internal static SheetView ReadSheet(XElement x)
        {
            var sv = new SheetView((string)x.Attribute("name"))
            {
                RowCount = (int)x.Attribute("rows"),
                ColumnCount = (int)x.Attribute("columns"),
                FrozenColumnCount = (int)x.Attribute("frozen"),
                Visible = (bool)x.Attribute("visible"),
                Protect = (bool)x.Attribute("protect"),
                ZoomFactor = (float)x.Attribute("zoom"),
            };
            sv.ColumnHeader.RowCount = (int)x.Attribute("headerRows");
            foreach (var e in x.Elements("Column"))
            {
                var c = sv.Columns[(int)e.Attribute("index")];
                c.Tag = (string)e.Attribute("tag");
                c.Visible = (bool?)e.Attribute("visible") ?? true;
            }
            foreach (var e in x.Elements("Head"))
                ReadCell(sv.ColumnHeader.Cells[(int)e.Attribute("row"), (int)e.Attribute("column")], e);
            foreach (var e in x.Elements("Cell"))
                ReadCell(sv.Cells[(int)e.Attribute("row"), (int)e.Attribute("column")], e);
            return sv;
        }

        private static void WriteCells(XElement x, string name, CellCollection cells)
        {
            foreach (var c in cells.Map.Values.OrderBy(c => c.Row).ThenBy(c => c.ColumnIndex))
            {
                var code = c.Value == null ? TypeCode.Empty : Convert.GetTypeCode(c.Value);
                var e = new XElement(name, new XAttribute("row", c.Row), new XAttribute("column", c.ColumnIndex),
                    c.Value == null ? null : new XAttribute("type", code < TypeCode.Boolean ? TypeCode.String : code),
                    Attr("value", c.Value), c.Formula == "" ? null : new XAttribute("formula", c.Formula),
                    Attr("tag", c.Tag), c.Locked ? new XAttribute("locked", true) : null,
                    c.Font?.Bold == true ? new XAttribute("bold", true) : null,
                    c.CellType == null ? null : WriteCellType(c.CellType));
                if (e.HasElements || e.Attributes().Count() > 2)
                    x.Add(e);
            }
        }

        private static void ReadCell(Cell c, XElement e)
        {
            var type = (string)e.Attribute("type");
            if (type != null)
                c.Value = Parse((string)e.Attribute("value"), Type.GetType("System." + type, true));
            c.Formula = (string)e.Attribute("formula");
            c.Tag = (string)e.Attribute("tag");
            c.Locked = (bool?)e.Attribute("locked") == true;
            // Of a cell's font only boldness is saved, and it reads back as the default control
            // font made bold, whereas Spread's own saved files keep the whole font.
            if ((bool?)e.Attribute("bold") == true)
                c.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            var cellType = e.Element("CellType");
            if (cellType != null)
                c.CellType = ReadCellType(cellType);
        }

        /// <summary>Each non-null property: string[] as an element of items, others as attributes.</summary>
        private static XElement WriteCellType(ICellType ct) =>
            new XElement("CellType", new XAttribute("kind", ct.GetType().Name),
                ct.GetType().GetProperties().Select(p => p.GetValue(ct) is string[] items
                    ? new XElement(p.Name, items.Select(i => new XElement("Item", new XAttribute("value", i))))
                    : (object)Attr(p.Name, p.GetValue(ct))));

        private static ICellType ReadCellType(XElement x)
        {
            var type = typeof(ICellType).Assembly.GetType(typeof(ICellType).Namespace + "." + (string)x.Attribute("kind"), true);
            var ct = (ICellType)Activator.CreateInstance(type);
            foreach (var a in x.Attributes().Where(a => a.Name != "kind"))
            {
                var p = type.GetProperty(a.Name.LocalName);
                p.SetValue(ct, Parse(a.Value, p.PropertyType));
            }
            foreach (var e in x.Elements())
                type.GetProperty(e.Name.LocalName).SetValue(ct, e.Elements("Item").Select(i => (string)i.Attribute("value")).ToArray());
            return ct;
        }

        /// <summary>Invariant text that reads back exactly: dates as "o", doubles as "R" (or "G17").</summary>
        private static XAttribute Attr(string name, object value)
        {
            if (value == null)
                return null;
            var text = Convert.ToString(value, Inv);
            if (value is DateTime date)
                text = date.ToString("o", Inv);
            else if (value is double d && double.Parse(text = d.ToString("R", Inv), Inv) != d)
                text = d.ToString("G17", Inv);
            return new XAttribute(name, text);
        }

        private static object Parse(string text, Type type)
        {
            if (type == typeof(DateTime))
                return DateTime.Parse(text, Inv, DateTimeStyles.RoundtripKind);
            return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, Inv);
        }
    }
}

// Namespaces the callers import without using anything from them.
namespace FarPoint.Win
{
    internal static class WinMarker
    {
    }
}

namespace FarPoint.Win.Spread.DrawingSpace
{
    internal static class DrawingSpaceMarker
    {
    }
}

namespace GrapeCity.Spreadsheet
{
    internal static class SpreadsheetMarker
    {
    }
}

namespace GrapeCity.Spreadsheet.Win
{
    internal static class SpreadsheetWinMarker
    {
    }
}
