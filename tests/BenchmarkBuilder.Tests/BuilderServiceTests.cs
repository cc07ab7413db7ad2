/*
 * Runs BuilderService end to end on the shared test catchments and checks the CSV files it writes.
 * Run wires the service's events into a RunResult and blocks until the run has finished or been
 * cancelled. The tests then read output files by their name ending and compare rows cell by cell
 * through AssertRow. Each test builds its own TestCatchments in a using block and changes only the
 * BuilderParameter fields it is about.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BenchmarkBuilder.Builder;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    /// <summary>
    /// Runs the builder as the program does, on the catchments of TestCatchments.
    /// </summary>
    public class BuilderServiceTests
    {
        /// <summary>
        /// Filled by the event handlers during the run and read by the test after Run returns.
        /// </summary>
        private sealed class RunResult
        {
            public bool Finished;
            public List<string> Errors = new List<string>();
            public string OutputDirectory;

            /// <summary>
            /// The data rows of the output file with this ending, header left out.
            /// </summary>
            public string[] Rows(string ending)
            {
                // Single fails the check unless exactly one file in the output directory has this
                // ending. Skip(1) drops the header line.
                return File.ReadAllLines(Directory.GetFiles(OutputDirectory, "*" + ending).Single()).Skip(1).ToArray();
            }
        }

        /// <summary>
        /// Errors never set the wait handle. A run that reports an error must still raise
        /// ProcessorFinished or ProcessorCancelled, or the wait below fails the test. Finished
        /// stays false when the run ends by cancelling.
        /// </summary>
        private static RunResult Run(BuilderParameter parameters, int workers = 2)
        {
            RunResult result = new RunResult { OutputDirectory = parameters.OutputDirectory };
            BuilderService service = new BuilderService { BuilderParameters = parameters, NumberOfBackgroundWorkers = workers };
            // The run ends on another thread, so the test thread blocks on this handle instead of
            // returning at once.
            ManualResetEventSlim ended = new ManualResetEventSlim();
            service.ProcessorFinished += (s, e) => { result.Finished = true; ended.Set(); };
            service.ProcessorCancelled += (s, e) => ended.Set();
            service.ProcessorError += (s, e) => result.Errors.Add(e.Status);
            service.ParameterError += (s, e) => result.Errors.Add(e.Status);
            service.LoadDataError += (s, e) => result.Errors.Add(e.Status);
            service.RunBuilderProcessor();
            // The 20-second limit turns a run that never ends into a failed assertion instead of a
            // hung test.
            Assert.True(ended.Wait(20000), "the run did not end");
            return result;
        }

        /// <summary>
        /// Name, PBx, the eight statistics, then the members in joining order.
        /// </summary>
        private static void AssertRow(string row, string name, double[] stats, string members)
        {
            string[] cells = row.Split(',');
            Assert.Equal(name, cells[0]);
            Assert.Equal("PB_" + members.Split(',')[0], cells[1]);
            for (int i = 0; i < stats.Length; i++)
            {
                // Compared to six decimal places, so fractions such as 254.0 / 320 match despite
                // rounding in the written file.
                Assert.Equal(stats[i], double.Parse(cells[2 + i]), 6);
            }
            Assert.Equal(members, string.Join(",", cells.Skip(10)));
        }

        [Fact]
        public void CatchmentSeedGrowsUpstreamFirstUntilTheTargetIsPassed()
        {
            using (TestCatchments data = new TestCatchments())
            {
                // 50 is below the threshold and 999 is not in the PAT: neither gives a row.
                BuilderParameter parameters = data.Parameters(SeedTypes.Catchment, "Catchnum,AreaTarget\n20,250\n50,250\n999,250\n");
                parameters.RunOutputUpstreamCatchments = true;
                parameters.RunOutputDownstreamCatchments = true;

                RunResult result = Run(parameters);

                Assert.True(result.Finished);
                string[] rows = result.Rows("_ROW.csv");
                // Only one row is written, and no error stops the run. The last statistic is whole
                // area over target: 320 / 250 = 1.28, where 320 = 300 land + 20 water.
                Assert.Single(rows);
                // 40 drains into 20 and joins before 10, downstream; 10 passes the target and stays.
                AssertRow(rows[0], "PB_20", new[] { 250, 320, 254.0 / 320, 300, 0.8, 20, 0.7, 1.28 }, "20,40,10");
                // What drains into the benchmark, in stream order; 10 is the outlet, so nothing is downstream.
                Assert.Equal(new[] { "PB_20,PB_20,70,50,30" }, result.Rows("_ROW_UPSTREAM_CATCHMENTS.csv"));
                // When nothing lies downstream, the row holds only the name and PBx.
                Assert.Equal(new[] { "PB_20,PB_20" }, result.Rows("_ROW_DOWNSTREAM_CATCHMENTS.csv"));
            }
        }

        [Theory]
        [InlineData(true, "0.5", 250, "20,40,70")]
        [InlineData(false, "0.85,0.5", 450, "20,30,60,40,10")]
        public void IsolatedCatchmentsJoinWhenHandledAndThresholdsApplyInTurn(bool handleIsolated, string thresholds, int target, string members)
        {
            using (TestCatchments data = new TestCatchments())
            {
                BuilderParameter parameters = data.Parameters(SeedTypes.Catchment, "Catchnum,AreaTarget\n20," + target + "\n");
                parameters.RunHandleIsolatedCatchments = handleIsolated;
                parameters.RunIntactnessThreshold = thresholds;

                // Single fails unless the run wrote exactly one data row.
                string row = Run(parameters).Rows("_ROW.csv").Single();

                // Only the tail of the row is compared: the members in joining order. These differ
                // with isolated handling, the threshold list and the target.
                Assert.EndsWith("," + members, row);
            }
        }

        [Fact]
        public void ReserveSeedStartsFromItsOwnCatchments()
        {
            using (TestCatchments data = new TestCatchments())
            {
                // A reserve seed row lists its name, its target and then its catchments, here 30
                // and 10. They start the member list in that order, and 30 gives PBx. Worked
                // numbers: 400 land + 70 water = 470, and 470 / 400 = 1.175.
                RunResult result = Run(data.Parameters(SeedTypes.Reserve, "Name,AreaTarget,Catchnum\nR1,400,30,10\n"));

                // 20 drains into the reserve's 10 and joins before 60 beside 30; 40 drains into 20.
                AssertRow(result.Rows("_ROW.csv").Single(), "R1", new[] { 400, 470, 396.5 / 470, 400, 0.8375, 70, 61.5 / 70, 1.175 }, "30,10,20,40");
            }
        }

        [Fact]
        public void UnknownCatchnumInAReserveStopsTheRunWithItsMessage()
        {
            using (TestCatchments data = new TestCatchments())
            {
                RunResult result = Run(data.Parameters(SeedTypes.Reserve, "Name,AreaTarget,Catchnum\nR2,100,10,999\n"));

                // The unknown catchnum stops the run before it finishes, and its message is the
                // only error raised.
                Assert.False(result.Finished);
                Assert.Equal(new[] { "Reserve catchment 999 is not in the PAT data source!" }, result.Errors);
            }
        }

        [Fact]
        public void WithoutConstructingTheSeedIsMeasuredAloneWithItsStreams()
        {
            using (TestCatchments data = new TestCatchments())
            {
                BuilderParameter parameters = data.Parameters(SeedTypes.Catchment, "Catchnum,AreaTarget\n40,100\n");
                // Without constructing, the seed is measured alone. Target and area are both 100,
                // so the proportion is 1.0.
                parameters.ConstructBenchmarks = false;
                // The threshold is not read without constructing.
                parameters.RunIntactnessThreshold = "abc";
                parameters.RunOutputUpstreamCatchments = true;
                parameters.RunOutputDownstreamCatchments = true;
                parameters.RunOutputHydrologyMetrics = true;

                // Below one worker means one per core.
                RunResult result = Run(parameters, -1);

                AssertRow(result.Rows("_ROW.csv").Single(), "PB_40", new[] { 100, 100, 0.8, 100, 0.8, 0, 0, 1.0 }, "40");
                // 70 drains into 40; 40 drains through 20 to 10. 60 has 10's code in another basin.
                Assert.Equal(new[] { "PB_40,PB_40,70" }, result.Rows("_ROW_UPSTREAM_CATCHMENTS.csv"));
                Assert.Equal(new[] { "PB_40,PB_40,10,20" }, result.Rows("_ROW_DOWNSTREAM_CATCHMENTS.csv"));
                // The hydrology row is compared as text, so the number formatting written by the
                // service must match exactly.
                Assert.Equal(new[] { "PB_40,PB_40,100,0.9,5,220,0.7909,50" }, result.Rows("_HYDROLOGY_METRICS.csv"));

                // The multiplier is checked all the same.
                parameters.RunAreaTargetMultiplier = "x2";
                // The same parameters are run again with two workers. Only the multiplier error is
                // expected, so the "abc" threshold raises nothing here either.
                Assert.Equal(new[] { "Area Target Multiplier must be a number! - x2" }, Run(parameters).Errors);
            }
        }

        [Theory]
        [InlineData(SeedTypes.Catchment, "Catchnum,AreaTarget\n")]
        [InlineData(SeedTypes.Reserve, "Name,AreaTarget,Catchnum\n")]
        public void EmptySeedTableFinishesTheRun(SeedTypes seedType, string seeds)
        {
            using (TestCatchments data = new TestCatchments())
            {
                // An empty seed table still finishes. It writes a row file holding only its
                // header, so Rows finds exactly one file and no data.
                RunResult result = Run(data.Parameters(seedType, seeds));

                Assert.True(result.Finished);
                Assert.Empty(result.Rows("_ROW.csv"));
            }
        }
    }
}
