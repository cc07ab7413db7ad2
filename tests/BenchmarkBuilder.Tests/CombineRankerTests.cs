/*
 * Feeds ranker CSV files to CombineRankerProcessor and checks the combined output, the
 * duplicate-name list and the reported errors. Each file has a header line, then rows of a name,
 * eight statistics and member catchnums. A row from a later file, or a later row in the same file,
 * is dropped when it overlaps a kept row by at least the given percentage. Overlap is counted by
 * catchments or by catchment area. Combine runs the processor, waits for it to stop and then
 * proves every input file was closed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BenchmarkBuilder.CombineRanker;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    public class CombineRankerTests : TempDirectoryTest
    {
        /// <summary>
        /// The output keeps this first file's header; later files' headers are dropped.
        /// </summary>
        private const string Header = "Unique BAs: # Builder Version: 1.0.0, Seed File: seeds.csv ( 3 seeds ), Area Target Type = Land";
        /// <summary>
        /// The leading and trailing commas let a name and a member list be joined on either side.
        /// </summary>
        private const string Stats = ",100,150,0.9,120,0.9,30,0.9,1.2,";
        /// <summary>
        /// Shared by every Combine call in a test, so asserting it empty covers all of that test's
        /// runs.
        /// </summary>
        private readonly List<string> _errors = new List<string>();

        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        // Runs the processor to its end, waiting on IsRunning as the combineranker command line does.
        private void Combine(double percent, OverlapType overlapType, CatchmentAttributeTable cat, params string[] files)
        {
            var processor = new CombineRankerProcessor();
            processor.Error += (s, e) => _errors.Add(e.Status);
            processor.Process(files.ToList(), cat, percent, overlapType, AreaType.LandAreaType, Path.Combine(Dir, "out.csv"), 2);
            // Process returns before the work is done. Polling IsRunning, with a 30-second limit,
            // waits for the end.
            Assert.True(SpinWait.SpinUntil(() => !processor.IsRunning, 30000));
            // Every ranker file that was read, valid or not, is closed again.
            foreach (string file in files)
            {
                // FileShare.None fails with an IOException while any other handle is open. This
                // proves each input was released, including after an error.
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
        }

        [Fact]
        public void CombinesTwoRankerFilesByCountAndByArea()
        {
            string first = Write("r1.csv", Header, "R1" + Stats + "1,2,3", "R2" + Stats + "5,6");
            string second = Write("r2.csv", "Unique BAs: other", "S1" + Stats + "6,5", "S2" + Stats + "1,2,4", "R2" + Stats + "8");

            // At 100 % by count, S1 is dropped because it has the same set {5,6} as R2. S2 shares
            // only 2 of 3 with R1 and stays.
            Combine(100, OverlapType.ByCount, null, first, second);
            Assert.Equal(new[] { Header, "R1" + Stats + "1,2,3", "R2" + Stats + "5,6", "S2" + Stats + "1,2,4", "R2" + Stats + "8" },
                         File.ReadAllLines(Path.Combine(Dir, "out.csv")));
            // Both kept rows are named R2, so that name is listed once as a duplicate.
            Assert.Equal(new[] { "R2" }, File.ReadAllLines(Path.Combine(Dir, "out_dups.csv")));

            // By land area S2 shares 200 of 201 with R1, so it goes at 80 %, where by count (2 of
            // 3) it stays.
            string cat = Write("cat.csv", "CATCHNUM,AREA_LAND,AREA_WATER", "1,100,0", "2,100,0", "3,1,0", "4,1,0", "5,1,0", "6,1,0", "8,1,0");
            // The same files are combined again, and the new result replaces the earlier out.csv.
            Combine(80, OverlapType.ByArea, new CatchmentAttributeTable(cat, "AREA_LAND", "AREA_WATER", "CATCHNUM"), first, second);
            Assert.Equal(new[] { Header, "R1" + Stats + "1,2,3", "R2" + Stats + "5,6", "R2" + Stats + "8" },
                         File.ReadAllLines(Path.Combine(Dir, "out.csv")));
            Assert.Empty(_errors);
        }

        [Fact]
        public void BelowFullOverlapNearDuplicatesAreRemovedWithinAndAcrossFiles()
        {
            // {1,3,5} against {3,5,7} and {40,41,42} against {41,42,43} share 2 of 3 (66.7 %).
            string first = Write("r1.csv", Header, "R1" + Stats + "1,3,5");
            string second = Write("r2.csv", Header, "S1" + Stats + "7,5,3", "S2" + Stats + "40,41,42", "S3" + Stats + "43,42,41");

            // At 60 %, S1 is dropped against R1 from the other file, and S3 against S2 within its
            // own file. Member order plays no part, and the earlier row is the one kept.
            Combine(60, OverlapType.ByCount, null, first, second);

            Assert.Equal(new[] { Header, "R1" + Stats + "1,3,5", "S2" + Stats + "40,41,42" }, File.ReadAllLines(Path.Combine(Dir, "out.csv")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnOverlapIsRoundedAlikeWithinOneFileAndAcrossTwo(bool split)
        {
            // B's land is 4996 of A's 10000: 49.96 %, which counts as 50 %.
            string cat = Write("cat.csv", "CATCHNUM,AREA_LAND,AREA_WATER", "1,4996,0", "2,5004,0", "9,1,0");
            string a = "A" + Stats + "1,2", b = "B" + Stats + "1", c = "C" + Stats + "9";
            string first = split ? Write("r1.csv", Header, a) : Write("r1.csv", Header, a, b);
            string second = split ? Write("r2.csv", Header, b, c) : Write("r2.csv", Header, c);

            // B is dropped in both layouts, so the rounding is the same whether B is compared
            // within the first file or from the second. C, alone on catchment 9, is kept.
            Combine(50, OverlapType.ByArea, new CatchmentAttributeTable(cat, "AREA_LAND", "AREA_WATER", "CATCHNUM"), first, second);

            Assert.Equal(new[] { Header, a, c }, File.ReadAllLines(Path.Combine(Dir, "out.csv")));
        }

        [Fact]
        public void WrongAttributeFieldEndsTheRunWithItsError()
        {
            string cat = Write("cat.csv", "CATCHNUM,AREA_LAND,AREA_WATER", "1,1,0");
            string ranker = Write("r1.csv", Header, "R1" + Stats + "1");

            // The same ranker file is passed twice. The attribute field error ends the run first,
            // and nothing is written.
            Combine(100, OverlapType.ByArea, new CatchmentAttributeTable(cat, "NOSUCH", "AREA_WATER", "CATCHNUM"), ranker, ranker);

            Assert.Equal(new[] { "Area land header incorrect for Catchment Attribute data source!" }, _errors);
            Assert.False(File.Exists(Path.Combine(Dir, "out.csv")));
        }

        /// <summary>
        /// The first line stops after two statistics. The second line has all eight statistics,
        /// then 3.0 where whole member catchnums belong. Both make the file invalid.
        /// </summary>
        [Theory]
        [InlineData("R1,100,150")]
        [InlineData("R1,100,150,0.9,120,0.9,30,0.9,1.2,3.0")]
        public void UnreadableRankerFileEndsTheRunWithItsError(string badLine)
        {
            string good = Write("r1.csv", Header, "R1" + Stats + "1");
            string bad = Write("bad.csv", Header, badLine);

            Combine(100, OverlapType.ByCount, null, good, bad);

            // One error names the bad file's path, and no combined output is written.
            Assert.Equal(new[] { "Invalid ranker file!\n" + bad }, _errors);
            Assert.False(File.Exists(Path.Combine(Dir, "out.csv")));
        }
    }
}
