/*
 * Gathers description and pattern pairs and joins them into the pipe-separated Filter string that
 * a Windows Forms file dialog takes. GetIndex maps an extension to a one-based filter position,
 * which matches the dialog's FilterIndex numbering.
 */
using System;
using System.Collections.Generic;

namespace BenchmarkBuilder.Utils
{
	public class FileDialogFilter
	{
		private List<FilterDecriptionPattern> _filters;

		/// <summary>
		/// Returns file-filter-string ready to use as in*.Filter property of File-Dialog!
		/// </summary>
		public string FilterString
		{
			get
			{
				// With no filters added, a single catch-all filter is used instead.
				if (_filters.Count > 0)
				{
					string filter = "";
					foreach (FilterDecriptionPattern p in _filters)
					{
						filter = filter + p.Description + "|" + p.Pattern + "|";
					}
					filter = filter.Substring(0, filter.Length - 1);

					return filter;
				}
				else
					return "All files (*.*)|*.*";
			}
		}

		public int Count
		{
			get { return _filters.Count; }
		}

		public FileDialogFilter()
		{
			_filters = new List<FilterDecriptionPattern>();
		}

		public void AddFilter(string desc, string pattern)
		{
			_filters.Add(new FilterDecriptionPattern(desc, pattern));
		}

		public int GetIndex(string ext)
		{
			int i = 0;
			foreach (FilterDecriptionPattern p in _filters)
			{
				// A substring match, so the first pattern that contains the extension anywhere
				// wins.
				if (p.Pattern.IndexOf(ext, StringComparison.CurrentCultureIgnoreCase) >= 0)
				{
					return i + 1;
				}
				i++;
			}

			return -1;
		}

		public void Clear()
		{
			_filters.Clear();
		}
		
	}

}
