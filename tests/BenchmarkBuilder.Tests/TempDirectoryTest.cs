using System;
using System.IO;

namespace BenchmarkBuilder.Tests
{
    // Gives each test, or data set, a fresh temporary directory for the files it writes and reads.
    public abstract class TempDirectoryTest : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "bbtest_" + Guid.NewGuid().ToString("N"));

        protected TempDirectoryTest()
        {
            Directory.CreateDirectory(Dir);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
