/*
 * Parses the comma-separated header line of a ranker file into typed fields, keeping the raw text
 * in Header. Sections are read by position: builder version, seed file, area target type, area
 * target multiplier and catchment-level intactness. Each is matched with its own case-insensitive
 * regex. A section that is missing, does not match or fails the numeric checks leaves its property
 * at the default value. Date is not set by the constructor.
 */
using System;
using System.Text.RegularExpressions;
using BenchmarkBuilder.Builder;
using Quamezo.Utilities;

namespace BenchmarkBuilder.CombineRanker
{
    /// <summary>
    /// Ranker header containing info about the ranker file
    /// </summary>
    internal class RankerHeader
    {
        public string Header { get; set; }
        public Version BuilderVersion { get; set; }
        public string SeedFile { get; set; }
        public AreaTargetType AreaTargetType { get; set; }
        public double AreaTargetMultiplier { get; set; }
        public double CatchmentLevelIntactness { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="header">Header string from ranker file</param>
        public RankerHeader(string header)
        {
            Header = header;
            Match m;

            // Splitting on commas means each setting must sit in its own comma-delimited slot, in
            // the order listed above.
            var sections = header.Split(',');
            if (sections.Length >= 0) //builder ver,seed,arg,arg,arg
            {
                if (sections.Length >= 1)
                {
                    // The dots in the pattern match any character, so the capture is split on '.'
                    // again and three integer parts are required. For example, "Builder Version:
                    // 1.4.2" gives Version(1,4,2), while "1-4-2" matches the regex but fails the
                    // split check and leaves BuilderVersion null.
                    var versionRegex = new Regex(@"Builder Version: (\d+.\d+.\d+)", RegexOptions.IgnoreCase);
                    m = versionRegex.Match(sections[0]);
                    if (m.Success)
                    {
                        var verSections = m.Groups[1].ToString().Split('.');
                        if (verSections.Length >= 3 && Numeric.IsInteger(verSections[0]) && Numeric.IsInteger(verSections[1]) && Numeric.IsInteger(verSections[2]))
                            BuilderVersion = new Version(Convert.ToInt32(verSections[0]), Convert.ToInt32(verSections[1]), Convert.ToInt32(verSections[2]));
                    }
                }

                if (sections.Length >= 2)
                {
                    // The greedy capture runs to the last ".csv" in the section (case-insensitive)
                    // and is then trimmed, so "Seed File: seeds.csv" gives "seeds.csv".
                    var seedRegex = new Regex(@"Seed File: (.*\.csv)", RegexOptions.IgnoreCase);
                    m = seedRegex.Match(sections[1]);
                    if (m.Success)
                    {
                        SeedFile = m.Groups[1].Value.Trim();
                    }
                }

                if (sections.Length >= 3)
                {
                    var targetTypeRegex = new Regex("Area Target Type = (.*)", RegexOptions.IgnoreCase);
                    m = targetTypeRegex.Match(sections[2]);
                    if (m.Success)
                    {
                        // These comparisons are exact and case-sensitive, unlike the regex. "land"
                        // or "Land " with a trailing space keeps the default AreaTargetType.
                        if (m.Groups[1].Value == "Land")
                        {
                            AreaTargetType = AreaTargetType.Land;
                        }
                        else if (m.Groups[1].Value == "Water")
                        {
                            AreaTargetType = AreaTargetType.Water;
                        }
                        else if (m.Groups[1].Value == "LandWater")
                        {
                            AreaTargetType = AreaTargetType.LandWater;
                        }
                    }
                }

                if (sections.Length >= 4)
                {
                    var targetMultRegex = new Regex("Area Target Multiplier = (.*)", RegexOptions.IgnoreCase);
                    m = targetMultRegex.Match(sections[3]);
                    if (m.Success && Numeric.IsNumeric(m.Groups[1].Value.Trim()))
                    {
                        AreaTargetMultiplier = Convert.ToDouble(m.Groups[1].Value);
                    }
                }

                if (sections.Length >= 5)
                {
                    // Requires the literal ">= ", so "Catchment-level Intactness >= 0.75" gives
                    // 0.75; any other form leaves the threshold at 0.
                    var intactnessRegex = new Regex("Catchment-level Intactness >= (.*)", RegexOptions.IgnoreCase);
                    m = intactnessRegex.Match(sections[4]);
                    if (m.Success && Numeric.IsNumeric(m.Groups[1].Value.Trim()))
                    {
                        CatchmentLevelIntactness = Convert.ToDouble(m.Groups[1].Value);
                    }
                }
            }
        }
    }
}
