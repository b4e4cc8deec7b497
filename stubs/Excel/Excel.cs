// Stand-in for Microsoft.Office.Interop.Excel (not served by any registry; Excel can't run here).
// Only the members that GridAExcel uses. Made visible, the application writes each sheet that holds
// cells to an HTML table file (which Excel also opens) and prints that file's path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum Constants
    {
        xlLeft = -4131
    }

    public interface Application
    {
        Application Application { get; }
        Workbooks Workbooks { get; }
        bool Visible { get; set; }
    }

    [ComVisible(true)]
    [ProgId("Excel.Application")]
    public class ApplicationClass : Application
    {
        private bool _visible;

        public Workbooks Workbooks { get; } = new Workbooks();

        public Application Application => this;

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                // Setting Visible to true writes each workbook's non-empty sheets as HTML tables
                // to temp files and prints their paths; Excel would show its window instead.
                if (value) Workbooks.Write();
            }
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> _books = new List<Workbook>();

        public Workbook Add(object Template)
        {
            var book = new Workbook();
            _books.Add(book);
            return book;
        }

        internal void Write()
        {
            foreach (Workbook book in _books)
                foreach (Worksheet sheet in book.Worksheets.Items)
                    if (sheet.Values.Count > 0) sheet.Write();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();
    }

    public class Sheets
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        /// <summary>
        /// Before, After, Count and Type are ignored and the one new sheet always goes first; Excel
        /// uses these arguments.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            var sheet = new Worksheet();
            Items.Insert(0, sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<int, Dictionary<int, object>> Values = new Dictionary<int, Dictionary<int, object>>();
        internal readonly HashSet<int> BoldRows = new HashSet<int>();
        internal readonly Dictionary<int, Constants> RowAlignment = new Dictionary<int, Constants>();
        internal readonly Dictionary<int, int> ColumnWidths = new Dictionary<int, int>();

        public Range Cells => new Range(this, 0, 0);
        public Range Rows => new Range(this, 0, 0);
        public Range Columns => new Range(this, 0, 0);

        internal int MaxColumn()
        {
            int max = 0;
            foreach (var row in Values.Values)
                foreach (int col in row.Keys) max = Math.Max(max, col);
            return max;
        }

        internal void Write()
        {
            string path = Path.Combine(Path.GetTempPath(), "Libro-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".xls");
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body><table>\n");
            int maxCol = MaxColumn();
            for (int col = 1; col <= maxCol; col++)
                html.AppendFormat("<col style=\"width:{0}ch\">", ColumnWidths.TryGetValue(col, out int width) ? width : 8);
            html.Append('\n');
            var rows = new List<int>(Values.Keys);
            rows.Sort();
            foreach (int r in rows)
            {
                string style = (BoldRows.Contains(r) ? "font-weight:bold;" : "") + (RowAlignment.ContainsKey(r) ? "text-align:left;" : "");
                html.Append(style == "" ? "<tr>" : "<tr style=\"" + style + "\">");
                for (int col = 1; col <= maxCol; col++)
                {
                    Values[r].TryGetValue(col, out object value);
                    html.Append("<td>").Append(WebUtility.HtmlEncode(Convert.ToString(value))).Append("</td>");
                }
                html.Append("</tr>\n");
            }
            html.Append("</table></body></html>\n");
            File.WriteAllText(path, html.ToString(), Encoding.UTF8);
            Console.WriteLine("Excel: " + path);
        }
    }

    /// <summary>A cell (row and column given), a row (row only) or the whole sheet (neither).</summary>
    public class Range
    {
        private readonly Worksheet _sheet;
        private readonly int _row;
        private readonly int _column;

        internal Range(Worksheet sheet, int row, int column)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(_sheet, Convert.ToInt32(RowIndex), ColumnIndex is int ? (int)ColumnIndex : 0); }
            set
            {
                int row = Convert.ToInt32(RowIndex);
                if (!_sheet.Values.ContainsKey(row)) _sheet.Values[row] = new Dictionary<int, object>();
                _sheet.Values[row][Convert.ToInt32(ColumnIndex)] = value;
            }
        }

        /// <summary>
        /// Font and alignment act on the range's whole row, even for a single cell, unlike Excel.
        /// </summary>
        public Font Font => new Font(_sheet, _row);

        public object HorizontalAlignment
        {
            get { return _sheet.RowAlignment.TryGetValue(_row, out Constants value) ? (object)value : null; }
            // Any value is stored, but Write renders every stored alignment as left, unlike Excel.
            set { _sheet.RowAlignment[_row] = (Constants)Convert.ToInt32(value); }
        }

        /// <summary>Sets each column's width to its longest text.</summary>
        public object AutoFit()
        {
            // Fits every column of the sheet to its longest text, whichever range calls it.
            foreach (var row in _sheet.Values.Values)
                foreach (var cell in row)
                {
                    int length = Convert.ToString(cell.Value).Length;
                    if (!_sheet.ColumnWidths.TryGetValue(cell.Key, out int width) || width < length)
                        _sheet.ColumnWidths[cell.Key] = length;
                }
            return true;
        }
    }

    public class Font
    {
        private readonly Worksheet _sheet;
        private readonly int _row;

        internal Font(Worksheet sheet, int row)
        {
            _sheet = sheet;
            _row = row;
        }

        public object Bold
        {
            get { return _sheet.BoldRows.Contains(_row); }
            set
            {
                if (Convert.ToBoolean(value)) _sheet.BoldRows.Add(_row);
                else _sheet.BoldRows.Remove(_row);
            }
        }
    }
}
