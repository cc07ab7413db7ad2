using System.Collections.Generic;
using BenchmarkBuilder.Builder;

namespace BenchmarkBuilder.CombineRanker
{
    /// <summary>
    /// A ranker file containing header and lines
    /// </summary>
    internal class RankerFile
    {
        /// <summary>
        /// Name identifies which ranker file the header and lines came from.
        /// </summary>
        public string Name { get; set; }
        public RankerHeader Header { get; set; }
        /// <summary>
        /// Each entry is one ranked row from the file, in file order.
        /// </summary>
        public List<RankerLine> Lines { get; set; }
    }
}
