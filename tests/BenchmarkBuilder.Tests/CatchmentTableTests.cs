/*
 * Loads the shared test PAT and neighbour files into a CatchmentTable. The tests check sorting,
 * positions, parsed fields and neighbour links, and how a wrong header or a bad value is reported.
 */
using System.IO;
using System.Linq;
using BenchmarkBuilder.Exceptions;
using BenchmarkBuilder.Models.CatchmentModel;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    public class CatchmentTableTests
    {
        /// <summary>
        /// Every header is fixed except the basin one, which a test misnames to force a header
        /// error.
        /// </summary>
        private static CatchmentTable Load(TestCatchments data, string basinHeader = "Basin")
        {
            CatchmentNeighbourTable nbrs = new CatchmentNeighbourTable(Path.Combine(data.Dir, "nbr.csv"), "nbr", "Catchnum", "Neighbour");
            return new CatchmentTable(nbrs, Path.Combine(data.Dir, "pat.csv"), "pat", "AreaLand", "AreaWater", "UId",
                                      "Catchnum", "SubSubCode", basinHeader, "Order1", "Order2", "Order3",
                                      "StreamLength", "Intactness", "Zone", "Isolated");
        }

        [Fact]
        public void LoadsRecordsSortedByCatchnumWithPositionsOrdersAndNeighbours()
        {
            using (TestCatchments data = new TestCatchments())
            {
                CatchmentTable table = Load(data);

                Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70 }, table.Records.Select(c => c.Catchnum));
                Assert.Equal(Enumerable.Range(0, 7), table.Records.Select(c => c.Index));
                Catchment c30 = table.Records[2];
                Assert.Equal("102", c30.Order1_3);
                // The values are boxed as objects, so Equal also compares their types. AreaWater
                // and Intactness must be doubles, and Order2, Basin and SkelUId must be ints.
                Assert.Equal(new object[] { 50.0, 0.95, 2, 1, 3 }, new object[] { c30.AreaWater, c30.Intactness, c30.Order2, c30.Basin, c30.SkelUId });
                // Position 6 holds catchnum 70 after sorting.
                Assert.Equal(1, table.Records[6].IsIsolated);
                // 10's neighbour 999 is not in the PAT and is left out.
                Assert.Equal(new[] { "20:1", "30:2" }, table.Records[0].Neighbors.Select(n => n.Catchnum + ":" + n.Index));
            }
        }

        [Fact]
        public void WrongHeaderOrValueNamesTheProblem()
        {
            using (TestCatchments data = new TestCatchments())
            {
                Assert.Equal("Basin header incorrect for PAT data source!",
                             Assert.Throws<HeaderException>(() => Load(data, "Bassin")).Message);

                // Rewrites the PAT with one intactness value made non-numeric, so the reload fails
                // on that row.
                data.Write("pat.csv", TestCatchments.Pat.Replace("0.95", "high"));
                string message = Assert.Throws<Exceptions.InvalidDataException>(() => Load(data)).Message;
                // The message carries the field name, the file path, the trimmed bad value and the
                // reader's current row.
                Assert.Equal("Intactness is invalid in PAT data source.\n\n" + Path.Combine(data.Dir, "pat.csv") + "\nValue: high\nRow: 4", message);
            }
        }
    }
}
