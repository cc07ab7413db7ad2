/*
 * Writes a small builder output set to the temporary directory, runs HandlerService over it and
 * checks the column, ranker input, stats, summary and unique files it produces. Prepare builds
 * every file the handler reads from a list of row strings and wires the error events into _errors.
 * RunHandler runs the service, requires no errors and returns the row file. With benchmark
 * intactness 0.8 and area target proportion 1, rows below either value are left out, and rows with
 * the same catchment set count once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BenchmarkBuilder.Handler;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    public class HandlerTests : TempDirectoryTest
    {
        /// <summary>
        /// The header the builder writes. The handler carries it into the ranker input after
        /// "Unique BAs: ".
        /// </summary>
        private const string Header = "# Builder Version: 1.0.0, Seed File: seeds.csv ( 4 seeds ), Area Target Type = Land, Area Target Multiplier = 1, Catchment-level Intactness >= 0.8, Date/Time: 2026_01_01_0000, ROW STRUCTURE: Name, PBx, Area Target (m2), Area of whole PB (m2), Area Weighted Intactness of whole PB, Area of terrestrial component of PB (m2), Area Weighted Intactness of terrestrial component of PB, Area of aquatic component of PB (m2), Area Weighted Intactness of aquatic component of PB, Area target proportion, Seed, 2nd catchment added, 3rd catchment added, ...";
        /// <summary>
        /// Eight statistics, with intactness 0.9 and proportion 1.2, both above the 0.8 and 1 given
        /// below.
        /// </summary>
        private const string BA = "100,150,0.9,120,0.9,30,0.9,1.2";
        private readonly List<string> _errors = new List<string>();

        // Writes a builder output set (row, area land/water, upstream, downstream) for the given
        // rows "name,stats,seed,catchnums..." and sets the handler up on it as the command line does.
        private HandlerService Prepare(params string[] rows)
        {
            string prefix = Path.Combine(Dir, "2026_01_01_0000");
            var rowFile = new List<string> { Header };
            var land = new List<string> { "Name, PBx, Seed area land, 2nd catchment area land, ..." };
            var water = new List<string> { "Name, PBx, Seed area water, 2nd catchment area water, ..." };
            var up = new List<string> { "# Builder Version: 1.0.0, ROW STRUCTURE: Name, PBx, List of Catchments upstream of the PB." };
            var down = new List<string>(up);
            for (int i = 0; i < rows.Length; i++)
            {
                string[] parts = rows[i].Split(',');
                // parts[0] is the name and parts[1..8] are the statistics, so parts[9] is the
                // seed, which gives PBx.
                string id = parts[0] + ",PB_" + parts[9];
                // The member count: every field after the name and the eight statistics, seed
                // included.
                int count = parts.Length - 9;
                rowFile.Add(id + rows[i].Substring(parts[0].Length));
                // Every member gets land area 40 and water area 10.
                land.Add(id + string.Concat(Enumerable.Repeat(",40", count)));
                water.Add(id + string.Concat(Enumerable.Repeat(",10", count)));
                // Each row gets a distinct catchnum, 900 + i upstream and 800 + i downstream, so
                // the column outputs show which rows got through.
                up.Add(id + "," + (900 + i));
                down.Add(id + "," + (800 + i));
            }
            File.WriteAllLines(prefix + "_ROW.csv", rowFile);
            File.WriteAllLines(prefix + "_ROW_AREALAND.csv", land);
            File.WriteAllLines(prefix + "_ROW_AREAWATER.csv", water);
            File.WriteAllLines(prefix + "_ROW_UPSTREAM_CATCHMENTS.csv", up);
            File.WriteAllLines(prefix + "_ROW_DOWNSTREAM_CATCHMENTS.csv", down);

            var param = new HandlerParameter
            {
                BuilderOutputFilename = prefix + "_ROW.csv",
                BuilderOutputAreaLandFilename = prefix + "_ROW_AREALAND.csv",
                BuilderOutputAreaWaterFilename = prefix + "_ROW_AREAWATER.csv",
                BuilderUpstreamFilename = prefix + "_ROW_UPSTREAM_CATCHMENTS.csv",
                BuilderDownstreamFilename = prefix + "_ROW_DOWNSTREAM_CATCHMENTS.csv",
                BenchmarkLevelIntactness = "0.8",
                AreaTargetProportion = "1",
                BenchmarkIdentifier = "BM",
                SummaryEnabled = true,
                SummaryIntactnessValues = "0.8,0.9",
                SummaryAreaTargetProportions = "1"
            };
            var service = new HandlerService(param);
            service.ProcessorError += (s, e) => _errors.Add(e.Status);
            service.ParameterError += (s, e) => _errors.Add(e.Status);
            return service;
        }

        private List<string> RunHandler(params string[] rows)
        {
            Prepare(rows).RunHandlerProcessor();
            Assert.Empty(_errors);
            // Returns the lines of the row file with the header first, so index 1 is the first
            // data row.
            return Output("2026_01_01_0000_ROW.csv").ToList();
        }

        private string[] Output(string name)
        {
            return File.ReadAllLines(Path.Combine(Dir, name));
        }

        [Fact]
        public void HandlerWritesColumnRankerStatsAndSummaryFiles()
        {
            // B falls short with proportion 0.5, and C repeats A's set in another order. That
            // leaves A and D as benchmarks, PB_10 and PB_30.
            RunHandler("A," + BA + ",10,11,12",
                       "B,100,60,0.95,50,0.95,10,0.95,0.5,20,21",
                       "C," + BA + ",12,11,10",
                       "D,100,200,0.85,150,0.85,50,0.85,1.5,30,31");
            const string p = "2026_01_01_0000_ROW_BLIT_i80_t100_";

            // One column per benchmark and one row per member position. D has only two members, so
            // row 3 ends with an empty cell.
            Assert.Equal(new[] { "OID,PB_10,PB_30", "1,10,30", "2,11,31", "3,12," }, Output(p + "COLUMN_All_Unique_BAs.csv"));
            Assert.Equal(new[] { "Unique BAs: " + Header, "BM_10," + BA + ",10,11,12", "BM_30,100,200,0.85,150,0.85,50,0.85,1.5,30,31" },
                         Output("ranker_input_i80_t100.csv"));
            string[] stats = Output(p + "STATS.csv");
            // 4 rows, 3 distinct catchment sets and 2 benchmarks.
            Assert.Contains("Number of PBs: 4", stats);
            Assert.Contains("Number of Unique PBs: 3", stats);
            Assert.Contains("Number of Unique BAs: 2", stats);
            // At intactness 0.8 and proportion 1, both A (0.9) and D (0.85) count. At 0.9 only A
            // does.
            Assert.Equal(new[] { "Intactness,AreaPercent,Count", "0.8,1,2", "0.9,1,1" }, Output("2026_01_01_0000_ROW_Summary_Inputs.csv"));
            Assert.Equal(new[] { "OID,A,D", "1,900,903" }, Output(p + "UPSTREAM_CATCHMENTS_COLUMN.csv"));
            Assert.Equal(new[] { "OID,A,D", "1,800,803" }, Output(p + "DOWNSTREAM_CATCHMENTS_COLUMN.csv"));
        }

        [Fact]
        public void RowsSharingASeedEachKeepTheirOwnVerdict()
        {
            // B repeats A's set under seed 11 and D repeats it under A's seed 10; C is unique but
            // shares its seed with B.
            List<string> rows = RunHandler("A," + BA + ",10,11", "B," + BA + ",11,10", "C," + BA + ",11,12", "D," + BA + ",10,11");

            // rows[0] is the header, so the unique file holds the header, A and C. B and D repeat
            // A's set.
            Assert.Equal(new[] { rows[0], rows[1], rows[3] }, Output("2026_01_01_0000_ROW_Unique.csv"));
            Assert.Equal(new[] { "OID,A,C", "1,900,902" }, Output("2026_01_01_0000_ROW_BLIT_i80_t100_UPSTREAM_CATCHMENTS_COLUMN.csv"));
        }

        [Fact]
        public void UnreadableSummaryListIsReportedAndStatsNameNeedsANumericProportion()
        {
            HandlerService service = Prepare("A," + BA + ",10,11");
            bool finished = false;
            // Set true only if IsRunning is already false when ProcessorFinished is raised.
            service.ProcessorFinished += (s, e) => finished = !service.IsRunning;
            // Semicolons instead of commas make the list unreadable.
            service.HandlerParameters.SummaryIntactnessValues = "0.6;0.8";

            service.RunHandlerProcessor();

            // The run still finishes and reports exactly one error.
            Assert.True(finished);
            Assert.Single(_errors);
            service.HandlerParameters.AreaTargetProportion = "";
            // With an empty proportion no stats file name can be formed, so null comes back.
            Assert.Null(service.GetStatsFilename());
        }
    }
}
