// Stand-in for the Spread spreadsheet control: it keeps the sheet model, reads and writes it as
// XML of its own and shows it in a plain designer window; it computes no formulas and draws no grid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public enum SaveXMLOptions { None }

    public enum PdfWriteTo { File }

    public enum PdfWriteMode { New, Append }

    public class FpSpread : Control
    {
        public FpSpread()
        {
            ResizeRedraw = true;
            Sheets.Add(new SheetView("Sheet1"));
        }

        public SheetViewCollection Sheets { get; } = new SheetViewCollection();

        public int ActiveSheetIndex { get; set; }

        public SheetView ActiveSheet
        {
            get { return ActiveSheetIndex < Sheets.Count ? Sheets[ActiveSheetIndex] : null; }
            set { ActiveSheetIndex = Sheets.IndexOf(value); }
        }

        public bool AllowUserFormulas { get; set; }

        /// <summary>Replaces the sheets with those in the file; false (sheets kept) when unreadable.</summary>
        public bool Open(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                    return Open(stream);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Open(Stream stream)
        {
            List<SheetView> sheets;
            try
            {
                sheets = SpreadXml.Read(stream);
            }
            catch (Exception)
            {
                return false;
            }
            Sheets.Clear();
            sheets.ForEach(Sheets.Add);
            ActiveSheetIndex = 0;
            Invalidate();
            return true;
        }

        /// <summary>Writes the sheets; the stream stays open, positioned at its end.</summary>
        public bool Save(Stream stream, SaveXMLOptions options)
        {
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false }))
                SpreadXml.Write(Sheets).Save(writer);
            return true;
        }

        public bool Save(string path, SaveXMLOptions options)
        {
            using (var stream = File.Create(path))
                return Save(stream, options);
        }

        /// <summary>Shows the sheet name and the non-empty cell texts as plain text.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var sv = ActiveSheet;
            if (sv == null)
                return;
            TextRenderer.DrawText(e.Graphics, sv.SheetName, Font, new Point(4, 4), ForeColor);
            foreach (var cell in sv.Cells.Map.Values.Where(c => c.Text != ""))
                TextRenderer.DrawText(e.Graphics, cell.Text, Font, new Point(4 + cell.ColumnIndex * 100, 28 + cell.Row * 20), ForeColor);
        }
    }

    public class SheetViewCollection : Collection<SheetView>
    {
        /// <summary>The sheet with this name, or null.</summary>
        public SheetView this[string name] => this.FirstOrDefault(s => s.SheetName == name);
    }
}
