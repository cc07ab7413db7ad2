/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace BenchmarkBuilder.UserInterface.CombineRanker
{
    class CombineRankerFilesCommandLine
    {
        public CombineRankerFilesCommandLine()
        {
            
        }
    }
}
