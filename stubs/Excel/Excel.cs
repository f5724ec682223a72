// Stand-in for Microsoft Excel (a host program; its interop assembly is not served here).
// It holds only what SerialPortCom.saveToExcel calls, and keeps a workbook's first sheet in a
// plain text file: the sheet's name on the first line, then one line per row, cells split by tabs.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add(object template)
        {
            return new Workbook(new Worksheet(), null);
        }
        public Workbook Open(string fileName, params object[] options)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("No workbook at " + fileName, fileName);
            string[] lines = File.ReadAllLines(fileName);
            Worksheet sheet = new Worksheet { Name = lines[0] };
            for (int row = 1; row < lines.Length; row++)
            {
                string[] values = lines[row].Split('\t');
                for (int column = 1; column <= values.Length; column++)
                    if (values[column - 1] != "")
                        sheet.Cells[row, column].Value = values[column - 1];
            }
            return new Workbook(sheet, fileName);
        }
    }

    public class Sheets
    {
        internal readonly List<Worksheet> items = new List<Worksheet>();
        public Worksheet this[int index] => items[index - 1];
    }

    public class Workbook
    {
        private string fileName;
        public Workbook(Worksheet sheet, string fileName)
        {
            Sheets.items.Add(sheet);
            this.fileName = fileName;
        }
        public Sheets Sheets { get; } = new Sheets();
        public Sheets Worksheets => Sheets;
        public void SaveAs(string fileName, params object[] options)
        {
            this.fileName = fileName;
            Save();
        }
        public void Save()
        {
            Worksheet sheet = Sheets[1];
            List<string> lines = new List<string> { sheet.Name };
            var keys = sheet.values.Keys.DefaultIfEmpty();
            int rows = keys.Max(k => k.row), columns = keys.Max(k => k.column);
            for (int row = 1; row <= rows; row++)
                lines.Add(string.Join("\t", Enumerable.Range(1, columns).Select(column => sheet.Cells[row, column].Value)));
            File.WriteAllLines(fileName, lines);
        }
        public void Close(params object[] options)
        {
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<(int row, int column), object> values = new Dictionary<(int row, int column), object>();
        public string Name { get; set; }
        public Range Cells => new Range(this, false, 0, 0);
        public Range Columns => new Range(this, true, 0, 0);
    }

    /// <summary>
    /// A whole sheet (Cells or Columns), one row, one column or one cell. On a whole sheet,
    /// [r, c] is the cell at row r, column c; with the column missing, Cells[r] is row r and
    /// Columns[c] is column c. On a row, [c] is that row's cell in column c.
    /// </summary>
    public class Range
    {
        private readonly Worksheet sheet;
        private readonly bool byColumn;
        private readonly int row, column;
        public Range(Worksheet sheet, bool byColumn, int row, int column)
        {
            this.sheet = sheet;
            this.byColumn = byColumn;
            this.row = row;
            this.column = column;
        }
        public double ColumnWidth { get; set; }
        public object Value
        {
            get => sheet.values.GetValueOrDefault((row, column));
            set => sheet.values[(row, column)] = value;
        }
        public Range this[object index, object columnIndex = null]
        {
            get
            {
                if (columnIndex is int c)
                    return new Range(sheet, false, (int)index, c);
                if (byColumn)
                    return new Range(sheet, false, 0, (int)index);
                if (row == 0)
                    return new Range(sheet, false, (int)index, 0);
                return new Range(sheet, false, row, (int)index);
            }
        }
    }
}
