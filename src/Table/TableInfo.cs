/*
 * Works out what kind of input file a path names, which table names it holds and what column
 * headers it has. TXT and CSV headers come from splitting the first line on commas. DBF headers
 * come from the column schema of the VFPOLEDB provider, which must be registered, or an exception
 * is thrown. MDB and XLS are recognised but give null for both tables and headers, and TableReader
 * takes its headers from GetHeaders here.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quamezo.Utilities;
using System.Data;
using System.Data.OleDb;

using BenchmarkBuilder.Utils;
using BenchmarkBuilder.Exceptions;

namespace BenchmarkBuilder.Table
{
	internal class TableInfo
	{
		/// <summary>
		/// True only for MDB; TXT, CSV, DBF and every other type give false.
		/// </summary>
		public static bool IsTablesFileType(string filename)
		{
			InputFileTypes filetype = FileUtils.GetFileType(filename);

			if (filetype == InputFileTypes.MDB)
				return true;

			return false;
		}

		public static List<string> GetTables(string filename)
		{
			// Single-table formats use the file name without its extension as the table name, so
			// "data.csv" gives the list { "data" }.
			string table = Path.GetFileNameWithoutExtension(filename);
			InputFileTypes filetype = FileUtils.GetFileType(filename);

			// Stays null for MDB, XLS and any type the switch does not list, so callers must
			// handle null.
			List<string> tables = null;

			switch (filetype)
			{
				case InputFileTypes.TXT:
				case InputFileTypes.CSV:
					tables = new List<string>() { table };
					break;

				case InputFileTypes.DBF:
					tables = new List<string>() { table };
					break;

				case InputFileTypes.MDB:
					break;

				case InputFileTypes.XLS:
					break;
			}

			return tables;
		}

		public static List<TableHeaderInfo> GetHeaders(string filename)
		{
			InputFileTypes filetype = FileUtils.GetFileType(filename);

			// Null is returned for MDB and for any type not listed, including XLS.
			List<TableHeaderInfo> headers = null;

			switch (filetype)
			{
				case InputFileTypes.TXT:
				case InputFileTypes.CSV:
					headers = GetTextTypeHeaders(filename);
					break;

				case InputFileTypes.DBF:
					headers = GetdBASETypeHeaders(filename);
					break;

				case InputFileTypes.MDB:
					break;
			}

			return headers;
		}

		/// <summary>
		/// Only the first line is read, so headers carry no type or size: each gets
		/// OleDbType.IUnknown and zero lengths. The line "\"Id\",Name" gives headers Id and Name. A
		/// missing file or a file with no lines gives null.
		/// </summary>
		private static List<TableHeaderInfo> GetTextTypeHeaders(string filename)
		{
			if (File.Exists(filename))
			{
				// FileShare.ReadWrite lets the file be read while another process has it open for
				// writing.
				FileStream fstream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				StreamReader tr = new StreamReader(fstream);

				string line = tr.ReadLine();
				tr.Close();

				if (line == null)
					return null;

				string[] parts = line.Split(new string[] { "," }, StringSplitOptions.None);
				if (parts.Length > 0)
				{
					List<TableHeaderInfo> headers = new List<TableHeaderInfo>();
					foreach (string part in parts)
					{
						headers.Add(new TableHeaderInfo(part.Replace("\"", ""), OleDbType.IUnknown, 0, 0));
					}

					return headers;
				}
			}

			return null;
		}

		/// <summary>
		/// The OLE DB data source is the file's directory, and the file name is passed as the table
		/// restriction, so only that table's columns come back. Null is returned if the file does
		/// not exist or the schema has no rows.
		/// </summary>
		private static List<TableHeaderInfo> GetdBASETypeHeaders(string filename)
		{
            if (DataProvider.IsVFPInstalled())
            {
                List<TableHeaderInfo> headers = null;
                
                if (File.Exists(filename))
				{
					FileInfo fi = new FileInfo(filename);
					string path = fi.DirectoryName;
			
					using (OleDbConnection con = new OleDbConnection("Provider=VFPOLEDB.1;" +
									@"Data Source=" + path + ";"))
					{
						con.Open();

						// The Columns schema restrictions are catalog, schema, table name and
						// column name, and only the table name is set.
						DataTable dt = con.GetOleDbSchemaTable(OleDbSchemaGuid.Columns,
							new Object[] {null, null, fi.Name, null});

						if (dt.Rows.Count > 0)
						{
							headers = new List<TableHeaderInfo>();

							for (int i = 0; i < dt.Rows.Count; i++)
							{
								// Get required info.
  								string colname = dt.Rows[i]["COLUMN_NAME"].ToString();
								// DATA_TYPE holds the OLE DB type code, which is cast straight to
								// OleDbType.
								int datatype = Convert.ToInt32(dt.Rows[i]["DATA_TYPE"]);
								string charlenstr = dt.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString();
								string numplacesstr = dt.Rows[i]["NUMERIC_PRECISION"].ToString();

								int charlen = 0;
								// A DBNull schema value turns into an empty string through
								// ToString, and the length stays 0 unless Numeric.IsInteger
								// accepts the string.
								if (Numeric.IsInteger(charlenstr))
									charlen = Convert.ToInt32(charlenstr);

								int numplaces = 0;
								if (Numeric.IsInteger(numplacesstr))
									numplaces = Convert.ToInt32(numplacesstr);

								// Add header info.
								headers.Add(new TableHeaderInfo(colname, (OleDbType)datatype, charlen, numplaces));
							}
						}

						con.Close();
					}
				}

				return headers;
			}

			// Reached only when no VFPOLEDB version is found in the registry.
			throw new DataProviderMissingException("VFPOLEDB provider is not installed!");
        }
	}
}
