// Stand-in for the Spread spreadsheet control: it keeps the sheet model, reads and writes it as
// XML of its own and shows it in a plain designer window; it computes no formulas and draws no grid.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public class SheetView
    {
        public SheetView() : this("Sheet1")
        {
        }

        public SheetView(string name)
        {
            SheetName = name;
            Cells = new CellCollection(this);
            Columns = new ColumnCollection(this);
            ColumnHeader = new SheetColumnHeader(this);
        }

        public string SheetName { get; set; }
        public int RowCount { get; set; } = 10;
        public int ColumnCount { get; set; } = 10;
        public int FrozenColumnCount { get; set; }
        public bool Visible { get; set; } = true;
        public bool Protect { get; set; } = true;
        public float ZoomFactor { get; set; } = 1;
        public PrintInfo PrintInfo { get; set; } = new PrintInfo();
        public CellCollection Cells { get; }
        public ColumnCollection Columns { get; }
        public SheetColumnHeader ColumnHeader { get; }
        public int ActiveRowIndex { get; set; }
        public int ActiveColumnIndex { get; set; }

        public void SetActiveCell(int row, int column)
        {
            ActiveRowIndex = row;
            ActiveColumnIndex = column;
        }

        /// <summary>
        /// In this stub the returned StyleInfo holds only the cell's font, or the default control
        /// font when none is set, while Spread's GetStyleInfo returns the cell's full composite
        /// style.
        /// </summary>
        public StyleInfo GetStyleInfo(int row, int column)
        {
            return new StyleInfo { Font = Cells[row, column].Font ?? Control.DefaultFont };
        }

        /// <summary>A deep copy, made through the saved form (Tags come back as strings).</summary>
        public SheetView Clone()
        {
            var copy = SpreadXml.ReadSheet(SpreadXml.WriteSheet(this));
            copy.PrintInfo = PrintInfo.Copy();
            copy.SetActiveCell(ActiveRowIndex, ActiveColumnIndex);
            return copy;
        }
    }

    /// <summary>Cells by row and column, created on demand.</summary>
    public class CellCollection
    {
        internal readonly Dictionary<(int, int), Cell> Map = new Dictionary<(int, int), Cell>();
        private readonly SheetView _sheet;

        internal CellCollection(SheetView sheet)
        {
            _sheet = sheet;
        }

        public Cell this[int row, int column] =>
            Map.TryGetValue((row, column), out var cell) ? cell : Map[(row, column)] = new Cell(_sheet, row, column);
    }

    /// <summary>Columns by index, created on demand; Count is the sheet's ColumnCount.</summary>
    public class ColumnCollection
    {
        internal readonly Dictionary<int, Column> Map = new Dictionary<int, Column>();
        private readonly SheetView _sheet;

        internal ColumnCollection(SheetView sheet)
        {
            _sheet = sheet;
        }

        public Column this[int index] =>
            Map.TryGetValue(index, out var column) ? column : Map[index] = new Column(index);

        public int Count => _sheet.ColumnCount;
    }

    public class SheetColumnHeader
    {
        internal SheetColumnHeader(SheetView sheet)
        {
            Cells = new CellCollection(sheet);
            Columns = sheet.Columns;
        }

        public CellCollection Cells { get; }
        public int RowCount { get; set; } = 1;
        public ColumnCollection Columns { get; }
    }

    public class Column
    {
        internal Column(int index)
        {
            Index = index;
        }

        public int Index { get; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
    }

    public class Cell
    {
        private readonly SheetView _sheet;
        private string _formula = "";

        internal Cell(SheetView sheet, int row, int column)
        {
            _sheet = sheet;
            Row = row;
            ColumnIndex = column;
        }

        public int Row { get; }
        public int ColumnIndex { get; }
        public Column Column => _sheet.Columns[ColumnIndex];
        public object Value { get; set; }
        public object Tag { get; set; }
        public bool Locked { get; set; }
        public Font Font { get; set; }
        public ICellType CellType { get; set; }

        /// <summary>"" when none; no engine, so Value keeps what was last set or saved.</summary>
        public string Formula
        {
            get { return _formula; }
            set { _formula = value ?? ""; }
        }

        /// <summary>Value as shown: dates and numbers formatted by their cell type.</summary>
        public string Text
        {
            get
            {
                if (Value == null)
                    return "";
                if (Value is DateTime date && CellType is DateTimeCellType dt)
                    return date.ToString(dt.DateTimeFormat == DateTimeFormat.UserDefined
                        ? dt.UserDefinedFormat : "DFdgT"[(int)dt.DateTimeFormat].ToString());
                var code = Convert.GetTypeCode(Value);
                if (CellType is NumberCellType nt && code >= TypeCode.SByte && code <= TypeCode.Decimal)
                {
                    var format = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                    format.NumberDecimalSeparator = nt.DecimalSeparator ?? format.NumberDecimalSeparator;
                    return ((IFormattable)Value).ToString("F" + nt.DecimalPlaces, format);
                }
                return Value.ToString();
            }
        }
    }

    public class PrintInfo
    {
        public bool PrintToPdf { get; set; }
        public PdfWriteTo PdfWriteTo { get; set; }
        public PdfWriteMode PdfWriteMode { get; set; }
        public string PdfFileName { get; set; }
        public bool Preview { get; set; }

        internal PrintInfo Copy() => (PrintInfo)MemberwiseClone();
    }

    public class StyleInfo
    {
        public Font Font { get; set; }
    }
}
