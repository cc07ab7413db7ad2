/*
 * Starts the built program as a separate process with builder or combineranker arguments, then
 * checks its console output and the files it writes. RunExe finds the program through the assembly
 * that holds BuilderPresenter. It runs the program directly, or through mono, collects standard
 * output and waits for the exit. Each test then inspects the files under its own TestCatchments
 * directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BenchmarkBuilder.UserInterface.Builder;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    /// <summary>
    /// Runs BenchmarkBuilder.exe with the builder and combine ranker arguments, as a user does on
    /// the command line.
    /// </summary>
    public class CommandLineTests
    {
        private static string RunExe(string args)
        {
            // The assembly containing BuilderPresenter is the program itself.
            string exe = typeof(BuilderPresenter).Assembly.Location;
            // The type Mono.Runtime exists only under the Mono runtime. There the program must be
            // started through mono, with its quoted path as the first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + args);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Reading all output before waiting keeps the child process from blocking on a
                // full output pipe.
                string output = process.StandardOutput.ReadToEnd();
                // A 60-second limit turns a program that never exits into a failed assertion.
                Assert.True(process.WaitForExit(60000), "the program did not end");
                return output;
            }
        }

        [Theory]
        [InlineData("catchment", "", "Catchnum,AreaTarget\n20,250\n", "PB_20", "20,40,10")]
        [InlineData("reserve", "Name", "Name,AreaTarget,Catchnum\nR1,400,30,10\n", "R1", "30,10,20,40")]
        public void BuilderArgumentsWriteTheRowFiles(string seedType, string nameHeader, string seeds, string name, string members)
        {
            using (TestCatchments data = new TestCatchments())
            {
                string outDir = Path.Combine(data.Dir, "out");
                // The arguments are positional. The Where below removes the empty name header of
                // the catchment case, so that case passes one argument fewer.
                string args = string.Join(" ", new[] { "builder", "2", outDir, seedType, data.Write("seeds.csv", seeds), "seeds", nameHeader,
                    "Catchnum", "AreaTarget", "landwater", "1", "0.5", "1", "0", "0", "0", "0",
                    Path.Combine(data.Dir, "pat.csv"), "pat", "AreaLand", "AreaWater", "UId", "Catchnum", "SubSubCode", "Basin",
                    "Order1", "Order2", "Order3", "StreamLength", "Intactness", "Zone", "Isolated",
                    Path.Combine(data.Dir, "nbr.csv"), "nbr", "Catchnum", "Neighbour" }.Where(a => a != ""));

                // "Finished" on standard output shows the run ended normally.
                Assert.Contains("Finished", RunExe(args));

                string row = File.ReadAllLines(Directory.GetFiles(outDir, "*_ROW.csv").Single()).Skip(1).Single();
                Assert.StartsWith(name + ",", row);
                Assert.EndsWith("," + members, row);
                // The area land and area water files hold one row per benchmark, led by the same
                // name as the row file.
                foreach (string ending in new[] { "_ROW_AREALAND.csv", "_ROW_AREAWATER.csv" })
                {
                    Assert.StartsWith(name + ",", File.ReadAllLines(Directory.GetFiles(outDir, "*" + ending).Single()).Skip(1).Single());
                }
            }
        }

        [Fact]
        public void CombineRankerTakesAFractionalPercentage()
        {
            using (TestCatchments data = new TestCatchments())
            {
                // The two benchmarks share 2 of their 3 catchments, 66.7 %: at 66.5 one of them goes.
                string first = data.Write("first.csv", "Unique BAs: header\nBM_1,10,10,1,10,1,0,0,1,1,2,3\n");
                string second = data.Write("second.csv", "Unique BAs: header\nBM_2,10,10,1,10,1,0,0,1,2,3,4\n");
                string combined = Path.Combine(data.Dir, "combined.csv");
                // Both file paths are joined with a comma into one argument, and the percentage is
                // passed as a decimal.
                Assert.Contains("Finished", RunExe("combineranker " + first + "," + second + " 66.5 ByCount " + combined));
                // Skip(1) leaves out the header, so exactly one benchmark row must remain.
                Assert.Single(File.ReadAllLines(combined).Skip(1));
            }
        }

        [Fact]
        public void CombineRankerWithAnUnreadableRankerFileEndsWithItsMessage()
        {
            using (TestCatchments data = new TestCatchments())
            {
                string good = data.Write("good.csv", "Unique BAs: header\nBM_1,10,10,1,10,1,0,0,1,1,2\n");
                // The eighth statistic is x, not a number.
                string bad = data.Write("bad.csv", "Unique BAs: header\nBM_2,10,10,1,10,1,0,0,x,2,3\n");
                string output = RunExe("combineranker " + good + "," + bad + " 90 ByCount " + Path.Combine(data.Dir, "combined.csv"));
                // The message names the bad file's path, and no combined file is created.
                Assert.Contains("Invalid ranker file!\n" + bad, output);
                Assert.False(File.Exists(Path.Combine(data.Dir, "combined.csv")));
            }
        }
    }
}
