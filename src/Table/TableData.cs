/*
 * Loads a table file into a DataSet whose table holds every value as a string. GetTableData picks
 * a reader from the file type. Text and CSV files are parsed by hand, taking column names from
 * TableInfo.GetHeaders and splitting rows on commas. DBF files are read through the VFPOLEDB
 * provider, with every field cast to Varchar. Any other file type leaves the result null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.OleDb;
using Quamezo.Utilities;
using BenchmarkBuilder.Utils;
using BenchmarkBuilder.Exceptions;

namespace BenchmarkBuilder.Table
{
    /// <summary>
    /// Provides methods for gathering data from tables on disk 
    /// </summary>
    public class TableData
    {

        /// <summary>
        /// Retrieves a table specified by the filename and table name.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public static DataSet GetTableData(string filename, string tablename)
        {
            InputFileTypes fileType = FileUtils.GetFileType(filename);
            DataSet tableDataSet = null;

            // Call method specific to table type
            switch (fileType)
            {
                case InputFileTypes.TXT:
                case InputFileTypes.CSV:
                    tableDataSet = GetTextTableData(filename);
                    break;
                case InputFileTypes.DBF:
                    tableDataSet = GetdBASETableData(filename, tablename);
                    break;
                case InputFileTypes.MDB:
                    break;
                case InputFileTypes.XLS:
                    break;
            }

            return tableDataSet;
        }

        /// <summary>
        /// Gets data from a text based table. Table headers must be on the first row.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static DataSet GetTextTableData(string filename)
        {
            // Headers and row data are both read from the full path, so a relative filename
            // resolves against the current directory.
            FileInfo textPathInfo = new FileInfo(filename);
            DataSet tableDataSet = new DataSet();
            DataTable outputDataTable = tableDataSet.Tables.Add();

            // Make datatable columns
            // An empty file has no headers (null) and gives a table with no columns.
            foreach (TableHeaderInfo info in TableInfo.GetHeaders(textPathInfo.FullName) ?? new List<TableHeaderInfo>())
            {
                outputDataTable.Columns.Add(info.Name, typeof(string));
            }

            // Add data to table
            using (TextReader tr = new StreamReader(new FileStream(textPathInfo.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
            {
                // The first line is taken as the header row and skipped, since the columns already
                // came from GetHeaders; FileShare.ReadWrite lets the file be read while another
                // process has it open for writing.
                tr.ReadLine(); // Ignore the header line
                string lineval;
                while ((lineval = tr.ReadLine()) != null)
                {
                    // Splitting is on bare commas, and double quotes are stripped from each value
                    // afterwards.
                    string[] parts = lineval.Split(new string[] { "," }, StringSplitOptions.None);

                    // Every line adds a row; a blank line yields one empty first value, and
                    // columns past a short line's values stay DBNull.
                    DataRow newRow = outputDataTable.Rows.Add();
                    for (int i = 0; i < parts.Length; i++ )
                    {
                        if (i < outputDataTable.Columns.Count)
                        {
                            newRow[i] = parts[i].Replace("\"", "");
                        }
                        else
                        {
                            outputDataTable.Columns.Add("Field" + i, typeof(string));
                            newRow[i] = parts[i].Replace("\"", "");
                        }
                    }
                }
            }
            
            return tableDataSet;
        }

        /// <summary>
        /// Gets data from a dBASE table. 
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        private static DataSet GetdBASETableData(string filename, string tablename)
        {
            if (DataProvider.IsVFPInstalled())
            {
                //  Read table with the VFPOLEDB provider
                FileInfo dbfPathInfo = new FileInfo(filename);
                // The connection's data source is the file's folder; the table inside it is chosen
                // by tablename in the FROM clause.
                using (OleDbConnection oleDBConnection = new OleDbConnection("Provider=VFPOLEDB.1;Data Source=" + dbfPathInfo.DirectoryName + ";"))
                {
                    oleDBConnection.Open();

                    // Get complete header info from dBASE, which has great support for field types
                    List<TableHeaderInfo> headers = TableInfo.GetHeaders(dbfPathInfo.FullName);

                    // Get dBASE data with data types specified from the table headers
                    string sql = "SELECT";
                    foreach (TableHeaderInfo info in headers)
                    {
                        int len = info.CharacterMaxLength;
                        // Fields that report no character length are cast to Varchar(20): headers
                        // NAME (40) and AREA (0) give SELECT Cast(NAME As Varchar(40)) As NAME,
                        // Cast(AREA As Varchar(20)) As AREA.
                        if (len <= 0) { len = 20; }
                        sql += " Cast(" + info.Name + " As Varchar(" + len + ")) As " + info.Name + ", ";
                    }
                    // Substring removes the trailing comma and space left by the loop before FROM
                    // is appended.
                    sql = sql.Substring(0, sql.Length - 2) + " FROM " + tablename;
                    OleDbCommand oleDBCommand = new OleDbCommand(sql, oleDBConnection);
                    OleDbDataAdapter oleDBDataAdapter = new OleDbDataAdapter();
                    oleDBDataAdapter.SelectCommand = oleDBCommand;
                    DataSet tableDataSet = new DataSet();
                    oleDBDataAdapter.Fill(tableDataSet);
                    oleDBConnection.Close();

                    // Returning inside the using block still disposes the connection on the way
                    // out.
                    return tableDataSet;
                }
            }
            else
            {
                // Without the provider, DBF files cannot be read at all, so callers get
                // DataProviderMissingException instead of an empty result.
                throw new DataProviderMissingException("VFPOLEDB provider is not installed!");
            }

        }
    }
}
