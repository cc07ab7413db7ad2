/*
 * Argument object handed to each step-two combine background worker when it starts.
 */
using BenchmarkBuilder.Controls;

namespace BenchmarkBuilder.CombineRanker
{
    internal class CombineRankerArg
    {
        public CombineRankerArg()
        {
        }
    }
}
