/*
 * Describes one table column (name, OLE DB type, character length and precision), as returned by
 * TableInfo.GetHeaders and used by TableData to name columns and size Varchar casts.
 */
using System.Data.OleDb;

namespace BenchmarkBuilder.Table
{
    public class TableHeaderInfo
    {
        public string Name { get; set; }
        public OleDbType DataType { get; set; }
        public int CharacterMaxLength { get; set; }
        public int NumericPrecision { get; set; }

        public TableHeaderInfo(string name, OleDbType type, int length, int precision)
        {
            this.Name = name;
            this.DataType = type;
            this.CharacterMaxLength = length;
            this.NumericPrecision = precision;
        }

        /// <summary>
        /// Returns only the column name, so lists of headers display by name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
