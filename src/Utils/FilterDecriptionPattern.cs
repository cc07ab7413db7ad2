/*
 * Holds one file dialog filter entry: the description shown and the pattern matched.
 */
namespace BenchmarkBuilder.Utils
{
	public class FilterDecriptionPattern
	{
		public string Description { get; set; }

		public string Pattern { get; set; }

		public FilterDecriptionPattern(string desc, string pattern)
		{
			Description = desc;
			Pattern = pattern;
		}
	}
}
