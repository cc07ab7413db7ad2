using System.IO;
using BenchmarkBuilder.Builder;

namespace BenchmarkBuilder.Tests
{
    /// <summary>
    /// A hand-made catchment set written to a temporary directory. Basin 1 drains to catchment 10
    /// (stream code Order1 + Order3 = "10"); 20 and 30 drain into 10, 40 and 50 into 20, 70 into
    /// 40. Catchment 60 lies in basin 2 with the same code as 10. Every catchment has 100 of land.
    /// </summary>
    internal sealed class TestCatchments : TempDirectoryTest
    {
        public const string Pat =
            "Catchnum,UId,AreaLand,AreaWater,SubSubCode,Basin,Order1,Order2,Order3,StreamLength,Intactness,Zone,Isolated\n" +
            "70,7,100,0,A1,1,1,4,0111,5,0.9,1,1\n" +
            "10,1,100,20,A1,1,1,1,0,30,0.7,1,0\n" +
            "20,2,100,0,A1,1,1,2,01,20,0.9,1,0\n" +
            "30,3,100,50,A2,1,1,2,02,10,0.95,1,0\n" +
            "40,4,100,0,A1,1,1,3,011,10,0.8,1,0\n" +
            "50,5,100,0,A1,1,1,3,012,10,0.2,1,0\n" +
            "60,6,100,0,B1,2,1,1,0,40,0.9,2,0\n";

        public const string Neighbours =
            "Catchnum,Neighbour\n" +
            "10,20\n10,30\n20,10\n20,30\n20,40\n20,50\n30,10\n30,20\n30,60\n" +
            "40,20\n40,50\n40,70\n50,20\n50,40\n60,30\n70,40\n10,999\n";

        public TestCatchments()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "out"));
            Write("pat.csv", Pat);
            Write("nbr.csv", Neighbours);
        }

        public string Write(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Run parameters over this set: growth at threshold 0.5 to the seeds' targets of land and
        /// water, isolated catchments left out, no stream outputs.
        /// </summary>
        public BuilderParameter Parameters(SeedTypes seedType, string seeds)
        {
            return new BuilderParameter
            {
                SeedFilename = Write("seeds.csv", seeds), SeedTable = "seeds", SeedType = seedType,
                SeedCatchnumHeader = "Catchnum", SeedAreaTargetHeader = "AreaTarget", SeedReserveNameHeader = "Name",
                ConstructBenchmarks = true, RunIntactnessThreshold = "0.5", RunAreaTargetMultiplier = "1",
                RunAreaTargetType = AreaTargetType.LandWater, OutputDirectory = Path.Combine(Dir, "out"),
                PATFilename = Path.Combine(Dir, "pat.csv"), PATTable = "pat", PATAreaLandHeader = "AreaLand",
                PATAreaWaterHeader = "AreaWater", PATUIdHeader = "UId", PATCatchnumHeader = "Catchnum",
                PATSubSubCodeHeader = "SubSubCode", PATBasinHeader = "Basin", PATOrder1Header = "Order1",
                PATOrder2Header = "Order2", PATOrder3Header = "Order3", PATStreamLengthHeader = "StreamLength",
                PATIntactnessHeader = "Intactness", PATZoneHeader = "Zone", PATIsolatedHeader = "Isolated",
                NbrFilename = Path.Combine(Dir, "nbr.csv"), NbrTable = "nbr", NbrCatchnumHeader = "Catchnum",
                NbrNeighbourHeader = "Neighbour"
            };
        }
    }
}
