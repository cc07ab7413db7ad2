/*
 * Reads a table one row at a time as lists of strings, choosing its method by the file type fixed
 * in the constructor. TXT and CSV files are streamed: the constructor opens the file and skips the
 * header line, and each ReadRow splits the next line on commas. DBF tables are loaded whole into a
 * DataSet through TableData and walked by row index. CloseFile releases the text stream once
 * reading ends.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.IO;

using Quamezo.Utilities;

namespace BenchmarkBuilder.Table
{
	public class TableReader
	{
		private DataSet _dataSet = null;
		private TextReader _tr = null;

		/// <summary>
		/// Never null after construction, though it may be empty.
		/// </summary>
		public List<TableHeaderInfo> Headers { get; private set; }

		public InputFileTypes FileType { get; private set; }

		public int CurrentRow { get; private set; }

		public TableReader(string filename, string tablename)
		{
			FileType = FileUtils.GetFileType(filename);

			// An empty text file has no headers (null), so no header is found in it.
			Headers = TableInfo.GetHeaders(filename) ?? new List<TableHeaderInfo>();

			switch (FileType)
			{
				case InputFileTypes.TXT:
				case InputFileTypes.CSV:

					FileStream fstream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					_tr = new StreamReader(fstream);

					// Read header row and discard.
					_tr.ReadLine();

					break;

				case InputFileTypes.DBF:

					_dataSet = TableData.GetTableData(filename, tablename);

					break;
			}

			// should ONLY count read rows.
			CurrentRow = 0;
		}

		public List<string> ReadRow()
		{
			switch (FileType)
			{
				case InputFileTypes.TXT:
				case InputFileTypes.CSV:
					return ReadTextRow();

				case InputFileTypes.DBF:
					return ReaddBASERow();

				default:
					return null;
			}
		}

		/// <summary>
		/// Matches names case-insensitively under the current culture and returns the position of
		/// the first match, or -1 if none matches.
		/// </summary>
		public int GetHeaderIndex(string headername)
		{
			int idx = 0;

			foreach (TableHeaderInfo header in Headers)
			{
				if (string.Compare(header.Name, headername, StringComparison.CurrentCultureIgnoreCase) == 0)
					return idx;
				idx++;
			}

			return -1;
		}

		/// <summary>
		/// Only the text stream is held open; DBF data already sits in memory.
		/// </summary>
		public void CloseFile()
		{
			if (_tr != null)
				_tr.Close();
		}

		/// <summary>
		/// A blank line returns null just like end of file, so callers cannot tell the two apart.
		/// CurrentRow rises on every call, including the one that hits the end.
		/// </summary>
		private List<string> ReadTextRow()
		{
			string line = _tr.ReadLine();
			CurrentRow++;

			if (!string.IsNullOrEmpty(line))
			{
				List<string> readvals = new List<string>();
				string[] parts = line.Split(new string[] { "," }, StringSplitOptions.None);

				string[] cleanparts = new string[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					cleanparts[i] = parts[i].Replace("\"", "");
				}

				readvals.AddRange(cleanparts);

				return readvals;
			}

			return null;
		}

		/// <summary>
		/// CurrentRow is the index of the next row and rises only on success, so a two-row table
		/// gives rows 0 and 1, then null. Every value goes through ToString, and DBNull becomes "".
		/// </summary>
		private List<string> ReaddBASERow()
		{
			List<string> readvals = new List<string>();

			if (CurrentRow < _dataSet.Tables[0].Rows.Count)
			{
				DataRow row = _dataSet.Tables[0].Rows[CurrentRow];
				for (int i = 0; i < _dataSet.Tables[0].Columns.Count; i++)
				{
					string val = row[i].ToString();

					readvals.Add(val);
				}

				CurrentRow++;

				return readvals;
			}

			return null;
		}
	}
}
