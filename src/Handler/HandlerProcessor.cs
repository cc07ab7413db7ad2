/*
 * Reads a benchmark builder output row file into a list of HandlerBenchmark objects, flags each
 * one against the area-target and intactness thresholds, fills per-catchment land and water areas
 * from two area files, marks exact duplicates as not unique, and writes a family of CSV reports.
 * Process stores every setting in fields, then runs ReadOutputRowFile, ProcessBenchmarks and the
 * optional upstream and downstream steps in that order. Later steps depend on _header,
 * _areaTargetType and the flags the earlier ones set. Area, upstream and downstream files are
 * matched to benchmarks by row position, so their rows must follow the output row file's order.
 * The percent-uniqueness passes rewrite IsPercentUnique on the shared list, and each report reads
 * whatever value the latest pass left behind.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using BenchmarkBuilder.Models.AggregationModel;
using BenchmarkBuilder.Exceptions;
using BenchmarkBuilder.Utils;
using Quamezo.Utilities;
using InvalidDataException = BenchmarkBuilder.Exceptions.InvalidDataException;

using BenchmarkBuilder.EventArguments;

namespace BenchmarkBuilder.Handler
{
  /// <summary>
  /// Run settings and intermediate results are held in instance fields that Process assigns, so the
  /// private steps assume those assignments have already happened. The benchmark list itself is
  /// passed between the steps and mutated in place.
  /// </summary>
  class HandlerProcessor
  {
      /// <summary>
      /// Starting the event with an empty handler lets OnStatusChanged raise it without a null
      /// check when nobody has subscribed.
      /// </summary>
      public event EventHandler<StatusEventArgs> StatusChanged = delegate { };
    /// <summary>
    /// Accumulates the run's counts and averages. Process sets NumberOfPBs, SummarizeBenchmarks and
    /// the percent passes fill in the rest, and CreateStatsFile writes them out.
    /// </summary>
    private HandlerStatistic _handlerStatistic = new HandlerStatistic();
    /// <summary>
    /// _header is the output row file's first line, kept verbatim and echoed into the stats and
    /// ranker files. _outputDir and _outputDatePrefix come from the output row file's path; for
    /// "out/run1.csv" they are "out" and "run1", and every output file name is built from them.
    /// </summary>
    private string _header,
                     _outputDir,
                     _outputDatePrefix;
    /// <summary>
    /// Both are fractions, for example 0.65 and 0.8. They serve as thresholds in ReadOutputRowFile
    /// and appear in file names as rounded percents such as "i65" and "t80".
    /// </summary>
    private double _benchmarkIntactness,
                      _areaTargetProportion;
    /// <summary>
    /// When non-empty, output name columns use this identifier plus "_" plus the seed catchnum
    /// instead of hb.Name; for example "BM" with seed 42 gives "BM_42".
    /// </summary>
    private string _benchmarkIdentifier;
    private bool _uniquenessEnabled;
    /// <summary>
    /// Together with _uniquenessByType, this selects which of the four percent-uniqueness methods
    /// SummarizeBenchmarks runs. Both enum names also go into the per-percent column file and stats
    /// file names.
    /// </summary>
    private UniquenessComparisonTypes _uniquenessComparisonType;
    private UniquenessByTypes _uniquenessByType;
    /// <summary>
    /// Read from the output row file header. It decides which of the three area flags
    /// IsAreaTargetTypeExceedsTarget and IsAreaTargetTypeBenchmarkArea consult.
    /// </summary>
    private AreaTargetType _areaTargetType;
    /// <summary>
    /// Percent thresholds as whole numbers (20 means 20%). When uniqueness is enabled,
    /// SummarizeBenchmarks runs one pass and writes one column file per entry.
    /// </summary>
    private List<int> _uniquePercentages;
    private bool _summaryEnabled;
    /// <summary>
    /// Summary grid axes: CreateSummaryFile writes one output line per pair of intactness value and
    /// area target proportion.
    /// </summary>
    private List<double> _summaryIntactnessValues,
                           _summaryAreaTargetProportions;
    /// <summary>
    /// Zero-based index of the first catchnum field in each output row. The catchnum in this field
    /// becomes Catchments[0], which the rest of the code treats as the seed catchment.
    /// </summary>
    private const int RowFileSeedColumn = 10;

    public HandlerProcessor()
    {
    }

    /// <summary>
    /// Public entry point for a full run. It stores the settings, loads the benchmarks, runs the
    /// shared processing, and then handles the optional upstream and downstream files. Any
    /// exception from a step propagates to the caller and stops the remaining steps.
    /// </summary>
    public void Process(string outputRowFile,
                            string outputAreaLandFile,
                            string outputAreaWaterFile,
                            string upstreamRowFile,
                            string downstreamRowFile,
                            double intactness,
                            double areaTargetProportion,
                            string benchmarkIdentifier,
                            bool uniquenessEnabled,
                            UniquenessComparisonTypes uniquenessComparisonType,
                            UniquenessByTypes uniquenessByType,
                            List<int> percentages,
                            bool summaryEnabled,
                            List<double> summaryIntactnessValues,
                            List<double> summaryAreaTargetProportions)
    {
        // The fields are assigned before reading because ReadOutputRowFile compares each row
        // against _areaTargetProportion and _benchmarkIntactness as it builds the benchmarks.
        _outputDir = Path.GetDirectoryName(outputRowFile);
        _outputDatePrefix = Path.GetFileNameWithoutExtension(outputRowFile);
        _benchmarkIntactness = intactness;
        _areaTargetProportion = areaTargetProportion;
        _benchmarkIdentifier = benchmarkIdentifier;
        _uniquenessEnabled = uniquenessEnabled;
        _uniquenessComparisonType = uniquenessComparisonType;
        _uniquenessByType = uniquenessByType;
        _uniquePercentages = percentages;
        _summaryEnabled = summaryEnabled;
        _summaryIntactnessValues = summaryIntactnessValues;
        _summaryAreaTargetProportions = summaryAreaTargetProportions;

        //STEP: Read output row file and create container to hold all PDTs.
        OnStatusChanged("Reading output row file...");
        // This call has to come first. It also sets _header and _areaTargetType, which the
        // area-target helpers, the stats file and the ranker file rely on.
        List<HandlerBenchmark> handlerBenchmarks = ReadOutputRowFile(outputRowFile);
        // NumberOfPBs is the divisor for AverageCatchmentsPerPB in SummarizeBenchmarks, so it must
        // be set before that step runs.
        _handlerStatistic.NumberOfPBs = handlerBenchmarks.Count;

        //STEP: For each PDT building along with area and AWI attributes from output row file.
        ProcessBenchmarks(handlerBenchmarks, 
                          outputRowFile, 
                          outputAreaLandFile, 
                          outputAreaWaterFile, 
                          intactness, 
                          uniquenessEnabled, 
                          uniquenessComparisonType, 
                          uniquenessByType, 
                          percentages);

        //STEP: Read the upstream catchments row file and update PDT's
        ProcessUpStreamFile(upstreamRowFile, handlerBenchmarks);

        //STEP: Read the downstream catchments row file and update PDT's
        ProcessDownStreamFile(downstreamRowFile, handlerBenchmarks);

        // Only reached when no step threw, so a "Finished." status means every requested output
        // was written.
        OnStatusChanged("Finished.");
    }
    /// <summary>
    /// Do the recurring processing 
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="outputRowFile"></param>
    /// <param name="outputAreaLandFile"></param>
    /// <param name="outputAreaWaterFile"></param>
    /// <param name="intactness"></param>
    /// <param name="uniquenessEnabled"></param>
    /// <param name="uniquenessComparisonType"></param>
    /// <param name="uniquenessByType"></param>
    /// <param name="percentages"></param>
    /// <returns></returns>
    public List<HandlerBenchmark> ProcessBenchmarks(List<HandlerBenchmark> handlerBenchmarks,
                            string outputRowFile,
                            string outputAreaLandFile,
                            string outputAreaWaterFile,
                            double intactness,
                            bool uniquenessEnabled,
                            UniquenessComparisonTypes uniquenessComparisonType,
                            UniquenessByTypes uniquenessByType,
                            List<int> percentages)
    {
        // The steps read their settings from the fields Process stores, so those fields must be
        // assigned before this runs. Area files are read first because the by-area uniqueness
        // passes sum AreaLand and AreaWater. Duplicates are then marked before any output is
        // written, since every writer selects benchmarks by IsUnique or IsPercentUnique.
        OnStatusChanged("Reading output area land file...");
        ReadOutputAreaLandFile(handlerBenchmarks, outputAreaLandFile);

        OnStatusChanged("Reading output area water file...");
        ReadOutputAreaWaterFile(handlerBenchmarks, outputAreaWaterFile);

        //STEP: Compare buildings for unique PDTs.
        OnStatusChanged("Determining unique benchmarks...");
        // DetermineUniqueBenchmarks hands back the same list it was given, with the IsUnique flags
        // updated in place.
        handlerBenchmarks = DetermineUniqueBenchmarks(handlerBenchmarks);

        //STEP: Create a Unique output row file.
        OnStatusChanged("Create unique benchmarks file...");
        // Rows are copied by position, so this relies on handlerBenchmarks still being in the
        // output row file's order.
        CreateUniqueBenchmarksFile(handlerBenchmarks, outputRowFile);

        //STEP: Summarize
        OnStatusChanged("Summarizing benchmarks...");
        // Writes the all-unique column, reserve seed, ranker, per-percent column and stats files.
        // It also leaves IsPercentUnique set by whichever pass ran last.
        SummarizeBenchmarks(handlerBenchmarks, Path.GetDirectoryName(outputRowFile));

        //STEP: Create benchmark attribute file.
        OnStatusChanged("Create unique benchmark area attribute file...");
        CreateUniqueBenchmarkAreaAttributeFile(handlerBenchmarks);

        //STEP: Create catchment file.
        OnStatusChanged("Creating unique catchment file...");
        CreateUniqueCatchmentFile(handlerBenchmarks);

        //STEP: Create summary file (if enabled)
        if (_summaryEnabled)
        {
            OnStatusChanged("Creating summary file...");
            // Uses only IsUnique and the stored aggregation values, so it is unaffected by the
            // percent passes that ran in SummarizeBenchmarks.
            CreateSummaryFile(handlerBenchmarks);
        }

        return handlerBenchmarks;
    }

    /// <summary>
    /// A null or empty path skips the step silently, because File.Exists returns false for it and
    /// the else branch ignores empty input. A non-empty path to a missing file raises
    /// FileNotFoundException instead.
    /// </summary>
    public void ProcessUpStreamFile(string upstreamRowFile, List<HandlerBenchmark> handlerBenchmarks)
    {
        if (File.Exists(upstreamRowFile))
        {
            OnStatusChanged("Creating upstream catchment column file...");
            CreateUpstreamColumnFile(upstreamRowFile, handlerBenchmarks);
        }
        else if (!String.IsNullOrEmpty(upstreamRowFile))
        {
            throw new FileNotFoundException("Upstream row file does not exist.");
        }
    }

    /// <summary>
    /// Same rules as ProcessUpStreamFile: null or empty skips, a non-empty missing path throws.
    /// </summary>
    public void ProcessDownStreamFile(string downstreamRowFile, List<HandlerBenchmark> handlerBenchmarks)
    {
        if (File.Exists(downstreamRowFile))
        {
            OnStatusChanged("Creating downstream catchment column file...");
            CreateDownstreamColumnFile(downstreamRowFile, handlerBenchmarks);
        }
        else if (!String.IsNullOrEmpty(downstreamRowFile))
        {
            throw new FileNotFoundException("Downstream row file does not exist.");
        }
    }
    /// <summary>
    /// Create the list of HandlerBenchmarks and read certain data from the builder output row file.
    /// </summary>
    /// <param name="outputRowFile"></param>
    /// <returns></returns>
    private List<HandlerBenchmark> ReadOutputRowFile(string outputRowFile)
    {
            // Opens the file with FileShare.ReadWrite so it can still be read while another
            // process holds it open. The header must have at least 20 fields, and its field 2
            // carries "name=Type", which sets _areaTargetType. Each data row gives numeric fields
            // 2 to 9 as aggregation statistics, and fields from index 10 onward as integer
            // catchnums. Any failed check aborts the whole read with an exception naming the file
            // and data row.
            List<HandlerBenchmark> handlerBenchmarks = new List<HandlerBenchmark>();

            if (File.Exists(outputRowFile))
            {
                using (TextReader tr = new StreamReader(new FileStream(outputRowFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {

                    _header = tr.ReadLine();

                    string[] parts = _header.Split(new string[] { "," }, StringSplitOptions.None);
                    // Header check only: fewer than 20 comma-separated fields means the file is
                    // rejected before any row is read.
                    if (parts.Length < 20)
                    {
                        throw new InvalidFileTypeException(outputRowFile + "\n\nFile does not appear to be a builder output row file.\nHeader is incorrect.");
                    }

                    var seedName = parts[0];
                    var areaTargetName = parts[1];
                    var areaTargetTypeLabel = parts[2];
                    var areaName = parts[3];
                    var awiName = parts[4];
                    var areaLandName = parts[5];
                    var awiLandName = parts[6];
                    var areaWaterName = parts[7];
                    var awiWaterName = parts[8];
                    var targetPropName = parts[9];
                    var seedname = parts[RowFileSeedColumn];
                    var catchmentName = parts[11];

                    //determine target type from output row file
                    string[] labelValue = areaTargetTypeLabel.Split(new char[] { '=' });
                    if (labelValue.Length > 1)
                    {
                        string targetType = labelValue[1].Trim();
                        if (Enum.IsDefined(typeof(AreaTargetType), targetType))
                        {
                            _areaTargetType = (AreaTargetType)Enum.Parse(typeof(AreaTargetType), targetType, true);
                        }
                        else
                        {
                            throw new InvalidFileTypeException(outputRowFile + "\n\nFile does not appear to be a builder output row file.\nHeader is incorrect.");
                        }
                    }
                    //END determine target type

                    int lineCount = 0;
                    string line;
                    while ((line = tr.ReadLine()) != null)
                    {
                        // lineCount counts data rows from 1 with the header excluded, and is the
                        // row number quoted in every error message below.
                        lineCount++;
                        string[] values = line.Split(new string[] { "," }, StringSplitOptions.None);
                        if (values.Length < 7)
                        {
                            throw new InvalidFileTypeException(outputRowFile + "\n\nFile does not appear to be an Builder output row file.\nRow: " + lineCount);
                        }
                        string seedvalue;
                        double areaTargetValue = 0,
                                areaValue = 0,
                                awiValue = 0,
                                areaLandValue = 0,
                                awiLandValue = 0,
                                areaWaterValue = 0,
                                awiWaterValue = 0,
                                targetpropValue = 0;

                        // Field 0 becomes the benchmark's Name, used in output name columns when
                        // no _benchmarkIdentifier is set.
                        seedvalue = values[0];

                        //area target
                        string value = values[2];
                        // Fields 2 to 9 each go through the same check-and-convert pattern. The
                        // first non-numeric value throws, so a partly valid file never yields a
                        // partial list.
                        if (Numeric.IsNumeric(value))
                        {
                            areaTargetValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("Area target is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //area
                        value = values[3];
                        if (Numeric.IsNumeric(value))
                        {
                            areaValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("Area of whole PB is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //awi
                        value = values[4];
                        if (Numeric.IsNumeric(value))
                        {
                            awiValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("AWI of whole PB is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //area land
                        value = values[5];
                        if (Numeric.IsNumeric(value))
                        {
                            areaLandValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("Area of terrestrial is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //awi land
                        value = values[6];
                        if (Numeric.IsNumeric(value))
                        {
                            awiLandValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("AWI intactness of terrestrial is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //area water
                        value = values[7];
                        if (Numeric.IsNumeric(value))
                        {
                            areaWaterValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("Area of aquatic is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //awi water
                        value = values[8];
                        if (Numeric.IsNumeric(value))
                        {
                            awiWaterValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("AWI intactness of aquatic is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //area target proportion
                        value = values[9];
                        if (Numeric.IsNumeric(value))
                        {
                            targetpropValue = Convert.ToDouble(value);
                        }
                        else
                        {
                            throw new InvalidDataException("Area target proportion not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                        }

                        //aggregation model - set area target proportion
                        AggregationStatistic newAggStat = new AggregationStatistic(areaTargetValue);

                        newAggStat.CumulativeArea_LandWater = areaValue;
                        newAggStat.AreaWeightedMeanIntactness_LandWater = awiValue;
                        newAggStat.CumulativeArea_Land = areaLandValue;
                        newAggStat.AreaWeightedMeanIntactness_Land = awiLandValue;
                        newAggStat.CumulativeArea_Water = areaWaterValue;
                        newAggStat.AreaWeightedMeanIntactness_Water = awiWaterValue;
                        newAggStat.AreaTargetProportion = targetpropValue;
                        List<HandlerCatchment> catchments = new List<HandlerCatchment>();

                        // Every field from index 10 to the end of the row is a catchnum, so a
                        // 13-field row yields three catchments. Errors report the column as
                        // 1-based (i + 1).
                        for (int i = RowFileSeedColumn; i < values.Length; i++)
                        {
                            int catchnumvalue = 0;

                            value = values[i];
                            if (Numeric.IsInteger(value))
                            {
                                catchnumvalue = Convert.ToInt32(value);
                            }
                            else
                            {
                                throw new InvalidDataException("Catchnum is not a number in output row file.\n\n" + outputRowFile + "\nValue: " + value + "\nRow: " + lineCount + " Col: " + (i + 1));
                            }
                            HandlerCatchment catchment = new HandlerCatchment(catchnumvalue);
                            catchments.Add(catchment);
                        }

                        // Catchments keeps the file order, so the seed stays at index 0 for the
                        // area-file checks and the output headers. SortedCatchments is a
                        // separately sorted list used by the merge walks in the percent-uniqueness
                        // methods.
                        HandlerBenchmark newHandlerBenchmark = new HandlerBenchmark(catchments, newAggStat);
                        newHandlerBenchmark.Name = seedvalue;
                        List<HandlerCatchment> sortedCatchments = new List<HandlerCatchment>();
                        sortedCatchments.AddRange(catchments);
                        sortedCatchments.Sort();

                        newHandlerBenchmark.SortedCatchments = sortedCatchments;

                        //determine if area exceeds target
                        if (newHandlerBenchmark.AggregationStats.CumulativeArea_LandWater >= (newHandlerBenchmark.AggregationStats.AreaTarget * _areaTargetProportion))
                        {
                            newHandlerBenchmark.IsLandWaterAreaExceedsTarget = true;
                        }

                        if (newHandlerBenchmark.AggregationStats.CumulativeArea_Land >= (newHandlerBenchmark.AggregationStats.AreaTarget * _areaTargetProportion))
                        {
                            newHandlerBenchmark.IsLandAreaExceedsTarget = true;
                        }

                        if (newHandlerBenchmark.AggregationStats.CumulativeArea_Water >= (newHandlerBenchmark.AggregationStats.AreaTarget * _areaTargetProportion))
                        {
                            newHandlerBenchmark.IsWaterAreaExceedsTarget = true;
                        }

                        //determine if AWI threshold is exceeded
                        if (newHandlerBenchmark.AggregationStats.AreaWeightedMeanIntactness_LandWater >= _benchmarkIntactness)
                        {
                            newHandlerBenchmark.IsAWILandWaterExceedsThreshold = true;
                        }

                        //assume all are unique at first.
                        newHandlerBenchmark.IsUnique = true;
                        handlerBenchmarks.Add(newHandlerBenchmark);
                    }//end while loop, read row from file
                    tr.Close();
                }
            }
            else
            {
                // Raised only when the path does not exist; a present but malformed file raises
                // InvalidFileTypeException or InvalidDataException instead.
                throw new FileNotFoundException("Output row file does not exist.");
            }

            return handlerBenchmarks;
    }
    /// <summary>
    /// Read through the builder area land file to assign areas.
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="outputAreaLandFile"></param>
    private void ReadOutputAreaLandFile(List<HandlerBenchmark> handlerBenchmarks, string outputAreaLandFile)
    {
      // Data row n of the area file belongs to benchmark n. Field 1 is the seed in "PB_<catchnum>"
      // form, and fields 2 onward are land areas in the same order as that benchmark's Catchments.
      // The header only needs four or more fields.
      using (TextReader tr = new StreamReader(outputAreaLandFile))
      {
        string line = tr.ReadLine();
        string[] parts = line.Split(new string[] { "," }, StringSplitOptions.None);
        if (parts.Length < 4)
        {
          throw new InvalidFileTypeException(outputAreaLandFile + "\n\nFile does not appear to be a builder output area file.\nHeader is incorrect.");
        }

        int rowIndex = 0;
        while ((line = tr.ReadLine()) != null)
        {
          parts = line.Split(new string[] { "," }, StringSplitOptions.None);
          // The row must have exactly two fields more than the benchmark has catchments; for
          // example, three catchments need five fields.
          if (parts.Length - 2 != handlerBenchmarks[rowIndex].Catchments.Count)
          {
            throw new InvalidFileTypeException(outputAreaLandFile + "\n\nNumber of Catchments in Area file does not match.\nRow: " + (rowIndex + 1));
          }
          //First value is Seed OBJECTID, but it is formatted as PB_6768620
          string seed = parts[1];
          // Everything after the first underscore is taken as the seed number, so "PB_123" gives
          // "123". It must be an integer equal to Catchments[0].Catchnum, which ties this row to
          // the right benchmark.
          int searchIndex = seed.IndexOf("_", 0);
          if (searchIndex < 0)
          {
            throw new InvalidDataException(outputAreaLandFile + "\n\nSeed Catchment number must begin with PB_.\nRow: " + (rowIndex + 1));
          }

          seed = seed.Substring(searchIndex + 1, seed.Length - (searchIndex + 1));
          if (!Numeric.IsInteger(seed))
          {
            throw new InvalidDataException(outputAreaLandFile + "\n\nSeed Catchment number portion is not a number.\nRow: " + (rowIndex + 1));
          }
          else if (Convert.ToInt32(seed) != handlerBenchmarks[rowIndex].Catchments[0].Catchnum)
          {
            throw new InvalidDataException(outputAreaLandFile + "\n\nSeed Catchment number does not match.\nRow: " + (rowIndex + 1));
          }
          // Areas are assigned by position. Field i goes to catchment i - 2, which relies on the
          // area file listing catchments in the output row file's order.
          for (int i = 2; i < parts.Length; i++)
          {
            if (Numeric.IsNumeric(parts[i]))
            {
              handlerBenchmarks[rowIndex].Catchments[i - 2].AreaLand = Convert.ToDouble(parts[i]);
            }
            else
            {
              throw new InvalidDataException(outputAreaLandFile + "\n\nArea not a number.\nRow: " + (rowIndex + 1));
            }
          }

          rowIndex++;
        }
      }
    }
    /// <summary>
    /// Read through the builder area water file to assign areas.
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="outputAreaWaterFile"></param>
    private void ReadOutputAreaWaterFile(List<HandlerBenchmark> handlerBenchmarks, string outputAreaWaterFile)
    {
      // Mirrors ReadOutputAreaLandFile check for check but fills AreaWater. Any change to the
      // format checks needs to be made in both methods.
      using (TextReader tr = new StreamReader(outputAreaWaterFile))
      {
        string line = tr.ReadLine();
        string[] parts = line.Split(new string[] { "," }, StringSplitOptions.None);
        if (parts.Length < 4)
        {
          throw new InvalidFileTypeException(outputAreaWaterFile + "\n\nFile does not appear to be a builder output area file.\nHeader is incorrect.");
        }

        int rowIndex = 0;
        while ((line = tr.ReadLine()) != null)
        {
          parts = line.Split(new string[] { "," }, StringSplitOptions.None);
          if (parts.Length - 2 != handlerBenchmarks[rowIndex].Catchments.Count)
          {
            throw new InvalidFileTypeException(outputAreaWaterFile + "\n\nNumber of Catchments in Area file does not match.\nRow: " + (rowIndex + 1));
          }
          //First value is Seed OBJECTID, but it is formatted as PB_6768620
          string seed = parts[1];
          int searchIndex = seed.IndexOf("_", 0);
          if (searchIndex < 0)
          {
            throw new InvalidDataException(outputAreaWaterFile + "\n\nSeed Catchment number must begin with PB_.\nRow: " + (rowIndex + 1));
          }

          seed = seed.Substring(searchIndex + 1, seed.Length - (searchIndex + 1));
          if (!Numeric.IsInteger(seed))
          {
            throw new InvalidDataException(outputAreaWaterFile + "\n\nSeed Catchment number portion is not a number.\nRow: " + (rowIndex + 1));
          }
          else if (Convert.ToInt32(seed) != handlerBenchmarks[rowIndex].Catchments[0].Catchnum)
          {
            throw new InvalidDataException(outputAreaWaterFile + "\n\nSeed Catchment number does not match.\nRow: " + (rowIndex + 1));
          }
          for (int i = 2; i < parts.Length; i++)
          {
            if (Numeric.IsNumeric(parts[i]))
            {
              // The by-area uniqueness passes use AreaLand + AreaWater per catchment, so both area
              // files must be read before those passes run.
              handlerBenchmarks[rowIndex].Catchments[i - 2].AreaWater = Convert.ToDouble(parts[i]);
            }
            else
            {
              throw new InvalidDataException(outputAreaWaterFile + "\n\nArea not a number.\nRow: " + (rowIndex + 1));
            }
          }

          rowIndex++;
        }
      }
    }
    /// <summary>
    /// Creates summary statistics about uniqueness.  Must be called after DetermineUniqueBenachmarks
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="outputDir"></param>
    private void SummarizeBenchmarks(List<HandlerBenchmark> handlerBenchmarks, string outputDir)
    {
        //reset summary values in case this method is called twice
        _handlerStatistic.NumberOfUniquePBs = 0;
        // Totals are gathered separately for unique PBs and for unique BAs (unique PBs that also
        // pass IsAreaTargetTypeBenchmarkArea), then divided into averages. After that, the
        // all-unique files, the optional per-percent files and the stats file are written in that
        // order.
        _handlerStatistic.NumberOfUniquePBsAreaGreaterThanAreaTarget = 0;
        _handlerStatistic.NumberOfUniquePBsAWILandWaterGreaterThanBenchmarkIntactness = 0;
        _handlerStatistic.NumberOfUniqueBenchmarkAreas = 0;

      // Only the unique and unique-BA totals feed the averages below; totalCatches feeds the
      // all-PB catchment average.
      int totalCatches = 0,
          totalUniqueCatches = 0,
          totalUniqueBACatches = 0;
      double totalTarget = 0,
               totalUniqueTarget = 0,
               totalUniqueBATarget = 0,
               totalArea = 0,
               totalUniqueArea = 0,
               totalUniqueBAArea = 0,
               totalAreaLand = 0,
               totalUniqueAreaLand = 0,
               totalUniqueBAAreaLand = 0,
               totalAreaWater = 0,
               totalUniqueAreaWater = 0,
               totalUniqueBAAreaWater = 0,
               totalAWI = 0,
               totalUniqueAWI = 0,
               totalUniqueBAAWI = 0,
               totalAWILand = 0,
               totalUniqueAWILand = 0,
               totalUniqueBAAWILand = 0,
               totalAWIWater = 0,
               totalUniqueAWIWater = 0,
               totalUniqueBAAWIWater = 0;

      for (int i = 0; i < handlerBenchmarks.Count; i++)
      {
        HandlerBenchmark hb = handlerBenchmarks[i];
        // totalCatches includes every PB, duplicates too, matching the NumberOfPBs divisor used
        // below.
        totalCatches += hb.Catchments.Count;
        if (hb.IsUnique)
        {
          // Unique PBs add to the PB totals. The nested check below adds the BAs among them to the
          // BA totals as well.
          _handlerStatistic.NumberOfUniquePBs++;
          totalUniqueCatches += hb.Catchments.Count;
          totalUniqueTarget += hb.AggregationStats.AreaTarget; 
          totalUniqueArea += hb.AggregationStats.CumulativeArea_LandWater;
          totalUniqueAreaLand += hb.AggregationStats.CumulativeArea_Land;
          totalUniqueAreaWater += hb.AggregationStats.CumulativeArea_Water;
          totalUniqueAWI += hb.AggregationStats.AreaWeightedMeanIntactness_LandWater;
          totalUniqueAWILand += hb.AggregationStats.AreaWeightedMeanIntactness_Land;
          totalUniqueAWIWater += hb.AggregationStats.AreaWeightedMeanIntactness_Water;

          //how many are greather than area target, based upon _areaTargetType
          if (IsAreaTargetTypeExceedsTarget(hb))
          {
            _handlerStatistic.NumberOfUniquePBsAreaGreaterThanAreaTarget++;
          }

          //how many are greather than AWI threshold
          if (hb.IsAWILandWaterExceedsThreshold)
          {
            _handlerStatistic.NumberOfUniquePBsAWILandWaterGreaterThanBenchmarkIntactness++;
          }

          //how many are BAs, has area target and AWI.
          if (IsAreaTargetTypeBenchmarkArea(hb))
          {
            // NumberOfBenchmarkAreas counts BAs among all PBs, while NumberOfUniqueBenchmarkAreas
            // counts only the unique ones.
            _handlerStatistic.NumberOfBenchmarkAreas++;
            _handlerStatistic.NumberOfUniqueBenchmarkAreas++;
            totalUniqueBACatches += hb.Catchments.Count;
            totalUniqueBATarget += hb.AggregationStats.AreaTarget;
            totalUniqueBAArea += hb.AggregationStats.CumulativeArea_LandWater;
            totalUniqueBAAreaLand += hb.AggregationStats.CumulativeArea_Land;
            totalUniqueBAAreaWater += hb.AggregationStats.CumulativeArea_Water;
            totalUniqueBAAWI += hb.AggregationStats.AreaWeightedMeanIntactness_LandWater;
            totalUniqueBAAWILand += hb.AggregationStats.AreaWeightedMeanIntactness_Land;
            totalUniqueBAAWIWater += hb.AggregationStats.AreaWeightedMeanIntactness_Water;
          }
        }
        else
        {
          // Duplicate PBs that qualify as BAs raise only the overall BA count and add nothing to
          // any total.
          if (IsAreaTargetTypeBenchmarkArea(hb))
          {
            _handlerStatistic.NumberOfBenchmarkAreas++;
          }
        }
      }
      // Each average divides a double total by a count. With 3 unique PBs holding 4, 5 and 6
      // catchments, the unique average is 15 / 3 = 5. A zero count gives NaN or infinity rather
      // than an exception, because this is floating-point division.
      _handlerStatistic.AverageCatchmentsPerPB = (double)totalCatches / _handlerStatistic.NumberOfPBs;
      _handlerStatistic.AverageNumberOfCatchmentsPerUniquePB = (double)totalUniqueCatches / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageNumberOfCatchmentsPerUniqueBA = (double)totalUniqueBACatches / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //targets
      _handlerStatistic.AverageAreaTargetUniquePBs = totalUniqueTarget / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAreaTargetUniqueBAs = totalUniqueBATarget / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //area
      _handlerStatistic.AverageAreaOfLandWaterUniquePBs = totalUniqueArea / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAreaOfLandWaterUniqueBAs = totalUniqueBAArea / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //area land
      _handlerStatistic.AverageAreaOfLandUniquePBs = totalUniqueAreaLand / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAreaOfLandUniqueBAs = totalUniqueBAAreaLand / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //area water
      _handlerStatistic.AverageAreaOfWaterUniquePBs = totalUniqueAreaWater / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAreaOfWaterUniqueBAs = totalUniqueBAAreaWater / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //AWI
      _handlerStatistic.AverageAWIOfLandWaterUniquePBs = totalUniqueAWI / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAWIOfLandWaterUniqueBAs = totalUniqueBAAWI / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //AWI land
      _handlerStatistic.AverageAWIOfLandUniquePBs = totalUniqueAWILand / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAWIOfLandUniqueBAs = totalUniqueBAAWILand / _handlerStatistic.NumberOfUniqueBenchmarkAreas;
      //AWI water
      _handlerStatistic.AverageAWIOfWaterUniquePBs = totalUniqueAWIWater / _handlerStatistic.NumberOfUniquePBs;
      _handlerStatistic.AverageAWIOfWaterUniqueBAs = totalUniqueBAAWIWater / _handlerStatistic.NumberOfUniqueBenchmarkAreas;

      // Rounded whole-number percents for file names; 0.65 becomes "65" and 0.8 becomes "80".
      string intactness = Math.Round(_benchmarkIntactness * 100, 0).ToString(),
             targProp = Math.Round(_areaTargetProportion * 100, 0).ToString();

      //create all unique file
      OnStatusChanged("Creating all unique benchmarks file...");
      // With prefix "run1", intactness 0.65 and proportion 0.8, this gives
      // "run1_BLIT_i65_t80_COLUMN_All_Unique_BAs.csv".
      string filename = Path.Combine(_outputDir, _outputDatePrefix + "_BLIT_i" + intactness + "_t" + targProp + "_COLUMN_All_Unique_BAs.csv");
      // Percent 0 makes IsPercentUnique equal IsUnique. A pair is compared only when j has at
      // least as many catchments, and then the test Math.Abs(1 - v) < 0 can never hold, so no flag
      // changes. The all-unique column, reserve seed and ranker files therefore select every
      // unique BA.
      handlerBenchmarks = PercentUniqueBenchmarksPairedComparisonByCount(handlerBenchmarks, 0);
      CreateUniquePercentColumnFile(handlerBenchmarks, filename);
          filename = Path.Combine(_outputDir, _outputDatePrefix + "_i" + intactness + "_t" + targProp + "_RESERVE_SEEDS_All_Unique_BAs.csv");
          // Reuses the flags from the percent-0 pass just above, so this call has to stay before
          // the optional percent loop overwrites them.
          CreateUniqueBASeedReserveFile(handlerBenchmarks, filename);

      //STEP: Create ranker input rows file.
      OnStatusChanged("Creating ranker input file...");
          // This name carries no _outputDatePrefix, so runs writing to one directory with the same
          // intactness and proportion produce the same ranker file name.
          filename = Path.Combine(_outputDir, "ranker_input_i" + intactness + "_t" + targProp + ".csv");
      // Still relies on the percent-0 flags, which is why it runs before the per-percent loop.
      CreateUniquePercentRowFile(handlerBenchmarks, filename);

      //STEP: Create percent unique file(s).
      if (_uniquenessEnabled)
      {
        // Each pass starts by resetting IsPercentUnique from IsUnique, so one percent's result
        // does not carry into the next. After the loop the list holds the last percent's flags.
        foreach (int percent in _uniquePercentages)
        {
          OnStatusChanged("Creating percentage unique benchmarks file " + percent + "%...");

          // The stored comparison and by-type settings choose one of the four methods. Paired
          // compares against one other benchmark at a time; Cumulative also considers the union of
          // overlaps with all others. Count weighs catchments equally, while Area weighs them by
          // land plus water area.
          if (_uniquenessComparisonType == UniquenessComparisonTypes.Paired && _uniquenessByType == UniquenessByTypes.Count)
          {
            handlerBenchmarks = PercentUniqueBenchmarksPairedComparisonByCount(handlerBenchmarks, percent);
          }
          else if (_uniquenessComparisonType == UniquenessComparisonTypes.Paired && _uniquenessByType == UniquenessByTypes.Area)
          {
            handlerBenchmarks = PercentUniqueBenchmarksPairedComparisonByArea(handlerBenchmarks, percent);
          }
          else if (_uniquenessComparisonType == UniquenessComparisonTypes.Cumulative && _uniquenessByType == UniquenessByTypes.Count)
          {
            handlerBenchmarks = PercentUniqueBenchmarksCumulativeComparisonByCount(handlerBenchmarks, percent);
          }
          else if (_uniquenessComparisonType == UniquenessComparisonTypes.Cumulative && _uniquenessByType == UniquenessByTypes.Area)
          {
            handlerBenchmarks = PercentUniqueBenchmarksCumulativeComparisonByArea(handlerBenchmarks, percent);
          }

          // Counts percent-unique PBs and the BAs among them for this percent; CreateStatsFile
          // later prints them.
          int uniquePBCount = 0;
          int uniqueBACount = 0;
          foreach (HandlerBenchmark hb in handlerBenchmarks)
          {
            if (hb.IsPercentUnique)
            {
              uniquePBCount++;
              if (IsAreaTargetTypeBenchmarkArea(hb))
              {
                uniqueBACount++;
              }
            }
          }
          _handlerStatistic.AddUniquePBPercent(percent, uniquePBCount);
          _handlerStatistic.AddUniqueBAPercent(percent, uniqueBACount);

          string compType = System.Enum.GetName(typeof(UniquenessComparisonTypes), _uniquenessComparisonType);
          string byType = System.Enum.GetName(typeof(UniquenessByTypes), _uniquenessByType);
          // For percent 20 with Paired and Count settings, this gives
          // "run1_BLIT_i65_t80_COLUMN_Unique_Paired_Count_20per.csv" in the example above.
          filename = _outputDatePrefix + "_BLIT_i" + intactness + "_t" + targProp + "_COLUMN_Unique_" + compType + "_" + byType + "_" + percent + "per.csv";
          filename = Path.Combine(_outputDir, filename);
          CreateUniquePercentColumnFile(handlerBenchmarks, filename);
        }//next percent
      }

      //STEP: Create Unique Stats File
      CreateStatsFile();
    }   

    #region determine uniqueness methods
    /// <summary>
    /// compare buildings to determine unique ones and set value to hb
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <returns></returns>
    private List<HandlerBenchmark> DetermineUniqueBenchmarks(List<HandlerBenchmark> handlerBenchmarks)
    {
      // Compares each benchmark with every later one of the same size. A later benchmark with
      // exactly the same catchnums is marked not unique, and the inner loop stops at the first
      // match. With three identical benchmarks A, B and C, i = A marks B and stops; then i = B
      // marks C. Every copy after the first ends up not unique, and the first keeps IsUnique.
      for (int i = 0; i < handlerBenchmarks.Count; i++)
      {
        HandlerBenchmark h1 = handlerBenchmarks[i];
        // Sorting a GetRange copy leaves Catchments in file order, so index 0 stays the seed
        // catchment that the area files and output headers use.
        List<HandlerCatchment> h1Catchments = h1.Catchments.GetRange(0, h1.Catchments.Count);
        h1Catchments.Sort();
        for (int j = i + 1; j < handlerBenchmarks.Count; j++)
        {
          HandlerBenchmark h2 = handlerBenchmarks[j];
          // Only benchmarks with the same number of catchments can be identical, so other pairs
          // are skipped without sorting.
          if (h1.Catchments.Count == h2.Catchments.Count)
          {
            List<HandlerCatchment> h2Catchments = h2.Catchments.GetRange(0, h2.Catchments.Count);
            h2Catchments.Sort();
            int equivalentCatchmentCount = 0;
            // After both copies are sorted, a position-by-position match of every catchnum means
            // the two benchmarks cover the same catchments.
            for (int k = 0; k < h1Catchments.Count; k++)
            {
              if (h1Catchments[k].Catchnum == h2Catchments[k].Catchnum)
              {
                equivalentCatchmentCount++;
              }
            }
            if (equivalentCatchmentCount == h1Catchments.Count)
            {
              // The break stops marking after the first later duplicate; any further copies are
              // marked when that duplicate takes its turn as i.
              handlerBenchmarks[j].IsUnique = false;
              break;
            }
          }
        }
      }

      return handlerBenchmarks;
    }
    #endregion

    #region create output methods
    /// <summary>
    /// Create the "all unique" output row file will only contain benchmarks that are unique.
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="outputRowFile"></param>
    private void CreateUniqueBenchmarksFile(List<HandlerBenchmark> handlerBenchmarks, string outputRowFile)
    {
        // Re-reads the original output row file and copies lines verbatim into
        // "<prefix>_Unique.csv", so the original formatting is kept. The header is always copied,
        // and data lines are filtered by IsUnique.
        TextWriter tw = new StreamWriter(Path.Combine(_outputDir, _outputDatePrefix + "_Unique.csv"));
        //open original file
        TextReader tr = new StreamReader(outputRowFile);
        string line;
        int i = 1;
        while ((line = tr.ReadLine()) != null)
        {
            // The header line is copied as is. Data row n is kept only when benchmark n, read
            // from the same row, is still unique.
            if (i > 1)
            {
                if (handlerBenchmarks[i - 2].IsUnique)
                {
                    tw.WriteLine(line);
                }
            }
            else
            {
                tw.WriteLine(line);
            }
            i++;
        }
        tr.Close();
        tw.Close();
    }

    #region find unique percentage methods

    #region PAIRED comparison methods
    /// <summary>
    /// Find unique percentages using paired comparison by count
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="percent"></param>
    private List<HandlerBenchmark> PercentUniqueBenchmarksPairedComparisonByCount(List<HandlerBenchmark> handlerBenchmarks, int percent)
    {
        // For each unique benchmark i, compares against every other unique benchmark j. If i
        // shares more than (100 - percent)% of its catchments with any single j, IsPercentUnique
        // is cleared. Only benchmarks still flagged unique take part, so duplicates never cause
        // flags to be cleared.
        double percentAsDecimal = (double)percent / (double)100;

        //init the IsPercentUnique value to IsUnique
        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            // Duplicates start and stay not percent-unique; unique ones start percent-unique until
            // a comparison clears them.
            handlerBenchmarks[i].IsPercentUnique = handlerBenchmarks[i].IsUnique;
        }

        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            if (handlerBenchmarks[i].IsUnique)
            {
                for (int j = 0; j < handlerBenchmarks.Count; j++)
                {
                    if (handlerBenchmarks[j].IsUnique && i != j)
                    {
                        // Size gate: j is compared only if it is no smaller than i by more than
                        // the percent. With i at 10 catchments and percent 20, j at 7 gives 1 -
                        // 0.7 = 0.3 and is skipped, while j at 9 gives 0.1 and is compared. A j
                        // larger than i is clipped to ratio 1 and always compared.
                        double areaRatio = (double)handlerBenchmarks[j].Catchments.Count / (double)handlerBenchmarks[i].Catchments.Count;
                        areaRatio = Math.Min(areaRatio, (double)1);
                        if ((1 - areaRatio) <= percentAsDecimal)
                        {
                            int commonCatchments = 0;
                            int icount = 0;
                            int jcount = 0;
                            // Merge walk over both sorted lists, advancing the side with the
                            // smaller catchnum and counting matches. It assumes SortedCatchments
                            // is ascending by Catchnum.
                            while (icount < handlerBenchmarks[i].SortedCatchments.Count && jcount < handlerBenchmarks[j].SortedCatchments.Count)
                            {
                                if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum == handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                                {
                                    commonCatchments++;
                                    jcount++;
                                    icount++;
                                }
                                else if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum < handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                                {
                                    icount++;
                                }
                                else
                                {
                                    jcount++;
                                }
                            }
                            // The share is measured against i's own catchment count, so the test
                            // is not symmetric. j can clear i without i clearing j.
                            double percentUniqueValue = (double)commonCatchments / (double)handlerBenchmarks[i].Catchments.Count;
                            // With 9 of 10 catchments shared and percent 20, 1 - 0.9 = 0.1 is
                            // below 0.2, so i is cleared. The break then skips the remaining j,
                            // because one match is enough.
                            if (Math.Abs((double)1 - percentUniqueValue) < percentAsDecimal)
                            {
                                handlerBenchmarks[i].IsPercentUnique = false;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return handlerBenchmarks;
    }

    /// <summary>
    /// Same structure as the paired-by-count method, but sizes and overlaps are measured as the sum
    /// of AreaLand + AreaWater. It relies on both area files having been read.
    /// </summary>
    private List<HandlerBenchmark> PercentUniqueBenchmarksPairedComparisonByArea(List<HandlerBenchmark> handlerBenchmarks, int percent)
    {
        double percentAsDecimal = (double)percent / (double)100;

        //init the IsPercentUnique value to IsUnique
        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            handlerBenchmarks[i].IsPercentUnique = handlerBenchmarks[i].IsUnique;
        }

        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            if (handlerBenchmarks[i].IsUnique)
            {
                // i's total area is computed once per i and is the denominator for both the size
                // gate and the shared fraction.
                double iarea = 0;
                foreach (HandlerCatchment catchment in handlerBenchmarks[i].Catchments)
                {
                    iarea += catchment.AreaLand + catchment.AreaWater;
                }

                for (int j = 0; j < handlerBenchmarks.Count; j++)
                {
                    if (handlerBenchmarks[j].IsUnique && i != j)
                    {
                        double jarea = 0;
                        foreach (HandlerCatchment catchment in handlerBenchmarks[j].Catchments)
                        {
                            jarea += catchment.AreaLand + catchment.AreaWater;
                        }
                        // With iarea 100 and jarea 85 at percent 20, 1 - 0.85 = 0.15 is within
                        // 0.2, so the pair is compared.
                        double areaRatio = jarea / iarea;
                        areaRatio = Math.Min(areaRatio, (double)1);
                        if ((1 - areaRatio) <= percentAsDecimal)
                        {
                            double commonCatchmentArea = 0;
                            int icount = 0;
                            int jcount = 0;
                            while (icount < handlerBenchmarks[i].SortedCatchments.Count && jcount < handlerBenchmarks[j].SortedCatchments.Count)
                            {
                                if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum == handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                                {
                                    // Shared area is taken from j's copy of the catchment. It has
                                    // the same catchnum as i's copy, and both got their areas from
                                    // the same area-file fields.
                                    commonCatchmentArea += handlerBenchmarks[j].SortedCatchments[jcount].AreaLand + handlerBenchmarks[j].SortedCatchments[jcount].AreaWater;
                                    jcount++;
                                    icount++;
                                }
                                else if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum < handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                                {
                                    icount++;
                                }
                                else
                                {
                                    jcount++;
                                }
                            }
                            // If 90 of i's 100 area units are shared with j, 1 - 0.9 = 0.1 is
                            // below 0.2 at percent 20, so i is cleared.
                            double percentUniqueValue = commonCatchmentArea / iarea;
                            if (Math.Abs((double)1 - percentUniqueValue) < percentAsDecimal)
                            {
                                handlerBenchmarks[i].IsPercentUnique = false;
                                break;
                            }
                        }
                    }
                }
            }
        }

      return handlerBenchmarks;
    }
    #endregion

    #region CUMULATIVE comparison methods
    /// <summary>
    /// Find unique percentages using cumulative comparison by count
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="percent"></param>
    private List<HandlerBenchmark> PercentUniqueBenchmarksCumulativeComparisonByCount(List<HandlerBenchmark> handlerBenchmarks, int percent)
    {
        // Like the paired count method, but with no size gate, and a single qualifying j clears
        // both i and j. When no single j qualifies, the overlaps with all other unique benchmarks
        // are pooled, and i is cleared if the pooled union covers enough of it.
        double percentAsDecimal = (double)percent / (double)100;

        //init the IsPercentUnique value to IsUnique
        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            handlerBenchmarks[i].IsPercentUnique = handlerBenchmarks[i].IsUnique;
        }

        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            if (handlerBenchmarks[i].IsUnique)
            {
                // Collects i's catchments shared with any other unique benchmark, with repeats
                // when several benchmarks share the same catchment. Duplicates are removed before
                // the union is measured.
                List<HandlerCatchment> cumulativeExclusive =
                  new List<HandlerCatchment>();
                bool isUniqueOnly = true;
                for (int j = 0; j < handlerBenchmarks.Count; j++)
                {
                    if (handlerBenchmarks[j].IsUnique && i != j)
                    {
                        int commonCatchments = 0;
                        int icount = 0;
                        int jcount = 0;
                        while (icount < handlerBenchmarks[i].SortedCatchments.Count && jcount < handlerBenchmarks[j].SortedCatchments.Count)
                        {
                            if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum == handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                            {
                                cumulativeExclusive.Add(handlerBenchmarks[j].SortedCatchments[jcount]);
                                commonCatchments++;
                                jcount++;
                                icount++;
                            }
                            else if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum < handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                            {
                                icount++;
                            }
                            else
                            {
                                jcount++;
                            }
                        }
                        double percentUniqueValue = (double)commonCatchments / (double)handlerBenchmarks[i].Catchments.Count;
                        // No break here, so every j that alone covers enough of i is cleared along
                        // with i. isUniqueOnly records that the pooled check below is not needed.
                        if (Math.Abs((double)1 - percentUniqueValue) < percentAsDecimal)
                        {
                            handlerBenchmarks[i].IsPercentUnique = false;
                            handlerBenchmarks[j].IsPercentUnique = false;
                            isUniqueOnly = false;
                        }
                    }
                }

                // The pooled test runs only when some overlap exists and no single benchmark
                // already cleared i. The non-short-circuit & gives the same result as && for these
                // two bools.
                if (cumulativeExclusive.Count > 0 & isUniqueOnly)
                {
                    // Sorting brings equal catchnums next to each other, and the loop deletes all
                    // but one of each run. Afterwards cumulativeExclusive.Count is the number of
                    // distinct shared catchments.
                    cumulativeExclusive.Sort();
                    int idx = 0;
                    while (idx < cumulativeExclusive.Count - 1)
                    {
                        if (cumulativeExclusive[idx].Catchnum == cumulativeExclusive[idx + 1].Catchnum)
                        {
                            cumulativeExclusive.RemoveAt(idx);
                        }
                        else
                        {
                            idx++;
                        }
                    }
                    // Example at percent 20: i has 10 catchments, j1 shares catchments 1–5 and j2
                    // shares 6–10. Each pair alone gives 1 - 0.5 = 0.5 and fails, but the union of
                    // 10 gives 0 < 0.2, so i is cleared. Here the contributing benchmarks are left
                    // as they are.
                    double percentUniqueValue = (double)cumulativeExclusive.Count / (double)handlerBenchmarks[i].Catchments.Count;
                    if (Math.Abs((double)1 - percentUniqueValue) < percentAsDecimal)
                    {
                        handlerBenchmarks[i].IsPercentUnique = false;
                    }
                }
            }
        }

      return handlerBenchmarks;
    }

    /// <summary>
    /// Cumulative comparison weighted by area: same flow as the cumulative count method, with
    /// overlaps and the pooled union measured as AreaLand + AreaWater against i's total area.
    /// </summary>
    private List<HandlerBenchmark> PercentUniqueBenchmarksCumulativeComparisonByArea(List<HandlerBenchmark> handlerBenchmarks, int percent)
    {
        double percentAsDecimal = (double)percent / (double)100;

        //init the IsPercentUnique value to IsUnique
        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            handlerBenchmarks[i].IsPercentUnique = handlerBenchmarks[i].IsUnique;
        }

        for (int i = 0; i < handlerBenchmarks.Count; i++)
        {
            if (handlerBenchmarks[i].IsUnique)
            {
                double iarea = 0;
                foreach (HandlerCatchment catchment in handlerBenchmarks[i].Catchments)
                {
                    iarea += catchment.AreaLand + catchment.AreaWater;
                }

                List<HandlerCatchment> cumulativeExclusive = new List<HandlerCatchment>();
                bool isUniqueOnly = true;
                for (int j = 0; j < handlerBenchmarks.Count; j++)
                {
                    if (handlerBenchmarks[j].IsUnique && i != j)
                    {
                        double commonCatchmentArea = 0;
                        int icount = 0;
                        int jcount = 0;
                        while (icount < handlerBenchmarks[i].SortedCatchments.Count && jcount < handlerBenchmarks[j].SortedCatchments.Count)
                        {
                            if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum == handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                            {
                                cumulativeExclusive.Add(handlerBenchmarks[j].SortedCatchments[jcount]);
                                commonCatchmentArea += handlerBenchmarks[j].SortedCatchments[jcount].AreaLand + handlerBenchmarks[j].SortedCatchments[jcount].AreaWater;
                                jcount++;
                                icount++;
                            }
                            else if (handlerBenchmarks[i].SortedCatchments[icount].Catchnum < handlerBenchmarks[j].SortedCatchments[jcount].Catchnum)
                            {
                                icount++;
                            }
                            else
                            {
                                jcount++;
                            }
                        }
                        // A single j sharing enough area clears both i and j, as in the count
                        // version.
                        double percentUniqueValue = commonCatchmentArea / iarea;
                        if (Math.Abs((double)1 - percentUniqueValue) < percentAsDecimal)
                        {
                            handlerBenchmarks[i].IsPercentUnique = false;
                            handlerBenchmarks[j].IsPercentUnique = false;
                            isUniqueOnly = false;
                        }
                    }
                }

                if (cumulativeExclusive.Count > 0 & isUniqueOnly)
                {
                    cumulativeExclusive.Sort();
                    int idx = 0;
                    while (idx < cumulativeExclusive.Count - 1)
                    {
                        if (cumulativeExclusive[idx].Catchnum == cumulativeExclusive[idx + 1].Catchnum)
                        {
                            cumulativeExclusive.RemoveAt(idx);
                        }
                        else
                        {
                            idx++;
                        }
                    }
                    // Example at percent 20: iarea 100, j1 shares catchments worth 50 and j2 other
                    // catchments worth 45. The union is 95, giving 1 - 0.95 = 0.05 < 0.2, so i is
                    // cleared although neither pair qualified alone.
                    double cumulativeExclusiveArea = 0;
                    foreach (HandlerCatchment catchment in cumulativeExclusive)
                    {
                        cumulativeExclusiveArea += catchment.AreaLand + catchment.AreaWater;
                    }
                    double percentUniqueValue = cumulativeExclusiveArea / iarea;
                    if (Math.Abs((double)1 - percentUniqueValue) < percentAsDecimal)
                    {
                        handlerBenchmarks[i].IsPercentUnique = false;
                    }
                }
            }
        }

      return handlerBenchmarks;
    }
    #endregion
    #endregion

    /// <summary>
    /// Writes the human-readable stats report from _handlerStatistic and the run settings. The
    /// comparison and by-type names appear in the file name only when uniqueness is enabled. If
    /// FileUtils.IsFileOpen reports the target as open, FileOpenException is thrown and nothing is
    /// written.
    /// </summary>
    private void CreateStatsFile()
    {
        string intactness = Math.Round(_benchmarkIntactness * 100, 0).ToString(),
         targProp = Math.Round(_areaTargetProportion * 100, 0).ToString();
        string statsFilename;

        if (_uniquenessEnabled)
        {
              string compType = System.Enum.GetName(typeof(UniquenessComparisonTypes), _uniquenessComparisonType);
              string byType = System.Enum.GetName(typeof(UniquenessByTypes), _uniquenessByType);
              statsFilename =  Path.Combine(_outputDir, _outputDatePrefix+ "_BLIT_i" + intactness + "_t" + targProp + "_STATS_" + compType + "_" + byType + ".csv");
         }
        else
        {
          statsFilename = Path.Combine(_outputDir, _outputDatePrefix + "_BLIT_i" + intactness + "_t" + targProp + "_STATS.csv");
        }

        if (!FileUtils.IsFileOpen(statsFilename))
        {
          TextWriter tw = new StreamWriter(statsFilename);
          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("Stats file created by: Benchmark Builder Output Handler " + BenchmarkBuilder.Utils.App.GetAppVersion());
          tw.WriteLine("This STATS file summarizes the data in the Benchmark Builder Ouput File that has the following heading:");
          // _header is the raw first line that ReadOutputRowFile kept, so the report names the
          // exact input columns it summarizes.
          tw.WriteLine(_header); // the original header
          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("");

          tw.WriteLine("Number of PBs: " + _handlerStatistic.NumberOfPBs);
          tw.WriteLine("Definition: A PB (or Potential Benchmark) is any aggregation of catchments created by the Benchmark Builder starting from a seed catchment.  A PB could consist of only one catchment (the seed) if all the surrounding catchments have intactness below the specified threshold.");
          tw.WriteLine("");
          tw.WriteLine("Average Number of Catchments per PB: " + Math.Round(_handlerStatistic.AverageCatchmentsPerPB, 3));
          tw.WriteLine("");
          tw.WriteLine("Number of Unique PBs: " + _handlerStatistic.NumberOfUniquePBs);
          tw.WriteLine("");
          // One line per percent recorded by SummarizeBenchmarks through AddUniquePBPercent,
          // ordered by HandlerPercentCount's sort order.
          List<HandlerPercentCount> percents = _handlerStatistic.UniquePBPercents;
          percents.Sort();
          foreach (HandlerPercentCount hpc in percents)
          {
            tw.WriteLine("Number of Unique PBs with >= " + hpc.Percent + "% unique catchments: " + hpc.Count);
          }
          tw.WriteLine("");
          // Uses the flag for the selected area target type, counted among unique PBs only.
          tw.WriteLine("Number of Unique PBs w/ " + GetAreaTargetTypeName() + " Area >= Area Target: " + _handlerStatistic.NumberOfUniquePBsAreaGreaterThanAreaTarget);
          tw.WriteLine("");
          tw.WriteLine("Number of Unique PBs w/ (AWI of Aquatic + Terrestrial Components) >= " + _benchmarkIntactness + ": " + _handlerStatistic.NumberOfUniquePBsAWILandWaterGreaterThanBenchmarkIntactness);
          tw.WriteLine("");
          tw.WriteLine("Number of BAs: " + _handlerStatistic.NumberOfBenchmarkAreas);
          tw.WriteLine("");
          tw.WriteLine("Number of Unique BAs: " + _handlerStatistic.NumberOfUniqueBenchmarkAreas);
          tw.WriteLine("");
          tw.WriteLine("Definition: A BA (or Benchmark Area) is any unique PB w/ (" + GetAreaTargetTypeName() + " Area >= Area Target) AND (AWI of Aquatic + Terrestrial Components >= " + _benchmarkIntactness + ")");
          tw.WriteLine("");
          // Per-percent BA counts come from AddUniqueBAPercent in the percent loop and are sorted
          // the same way as the PB list.
          List<HandlerPercentCount> baLists = _handlerStatistic.UniqueBAPercents;
          baLists.Sort();
          foreach (HandlerPercentCount hpc in baLists)
          {
            tw.WriteLine("Number of Unique BAs with >= " + hpc.Percent + "% unique catchments: " + hpc.Count);
          }
          tw.WriteLine("");

          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("Various reporting stats for Unique PBs:");
          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("Average Area Target (m2): " + Math.Round(_handlerStatistic.AverageAreaTargetUniquePBs, 3));
          tw.WriteLine("Average Area of Aquatic and Terrestrial Components of PBs (m2): " + Math.Round(_handlerStatistic.AverageAreaOfLandWaterUniquePBs, 3));
          tw.WriteLine("Average AWI of Aquatic and Terrestrial Components of PBs: " + Math.Round(_handlerStatistic.AverageAWIOfLandWaterUniquePBs, 3));
          tw.WriteLine("Average Area of Aquatic Component of PBs (m2): " + Math.Round(_handlerStatistic.AverageAreaOfWaterUniquePBs, 3));
          tw.WriteLine("Average AWI of Aquatic Component of PBs: This calculation is not yet available.");
          tw.WriteLine("Average Area of Terrestrial Component of PBs (m2): " + Math.Round(_handlerStatistic.AverageAreaOfLandUniquePBs, 3));
          tw.WriteLine("Average AWI of Terrestrial Component of PBs: " + Math.Round(_handlerStatistic.AverageAWIOfLandUniquePBs, 3));
          tw.WriteLine("Average Number of Catchments per Unique PB: " + Math.Round(_handlerStatistic.AverageNumberOfCatchmentsPerUniquePB, 3));
          tw.WriteLine("");
          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("Various reporting stats for BAs:");
          tw.WriteLine("i.e. Unique PBs that have (" + GetAreaTargetTypeName() + " Area >= Area Target) AND (AWI of Aquatic + Terrestrial Component >= " + _benchmarkIntactness + ")");
          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("Average Area Target (m2): " + Math.Round(_handlerStatistic.AverageAreaTargetUniqueBAs, 3));
          tw.WriteLine("Average Area of Aquatic and Terrestrial Components of BAs (m2): " + Math.Round(_handlerStatistic.AverageAreaOfLandWaterUniqueBAs, 3));
          tw.WriteLine("Average AWI of Aquatic and Terrestrial Components of BAs: " + Math.Round(_handlerStatistic.AverageAWIOfLandWaterUniqueBAs, 3));
          tw.WriteLine("Average Area of Aquatic Component of BAs (m2): " + Math.Round(_handlerStatistic.AverageAreaOfWaterUniqueBAs, 3));
          tw.WriteLine("Average AWI of Aquatic Components of BAs: This calculation is not yet available.");
          tw.WriteLine("Average Area of Terrestrial Component of BAs (m2): " + Math.Round(_handlerStatistic.AverageAreaOfLandUniqueBAs, 3));
          tw.WriteLine("Average AWI of Terrestrial Component of BAs: " + Math.Round(_handlerStatistic.AverageAWIOfLandUniqueBAs, 3));
          tw.WriteLine("Average Number of Catchments per Unique BA: " + Math.Round(_handlerStatistic.AverageNumberOfCatchmentsPerUniqueBA, 3));
          tw.WriteLine("**************************************************************************************");
          tw.WriteLine("");

          tw.Close();
        }
        else
        {
            throw new FileOpenException("File is opened and cannot be overwritten! - " + statsFilename);
        }
    }

    /// <summary>
    /// Writes the selected benchmarks as columns: a header "OID,PB_&lt;seed&gt;,…", then row r
    /// holding the r-th catchnum of each selected benchmark. For example, A with 3 catchments and B
    /// with 1 gives "1,a0,b0", "2,a1,", "3,a2,", and the loop stops at row 4, which has no
    /// catchnum. Selection is IsPercentUnique plus IsAreaTargetTypeBenchmarkArea, so the result
    /// depends on the last percent pass.
    /// </summary>
    private void CreateUniquePercentColumnFile(List<HandlerBenchmark> handlerBenchmarks, string filename)
    {
        if (!FileUtils.IsFileOpen(filename))
        {
          TextWriter tw = new StreamWriter(filename);
          StringBuilder sb = new StringBuilder("OID");
          foreach (HandlerBenchmark hb in handlerBenchmarks)
          {
              if (hb.IsPercentUnique && IsAreaTargetTypeBenchmarkArea(hb))
              {
                  // Each column heading is the seed catchnum (Catchments[0]) behind a "PB_"
                  // prefix.
                  sb.Append(",PB_" + hb.Catchments[0].Catchnum);
              }
          }
          tw.WriteLine(sb.ToString());

          bool keepGoing = true;
          int row = 0;
          int rowsWritten = 0;
          while (keepGoing)
          {
              bool rowHasCatchnum = false;
              sb = new StringBuilder((row + 1).ToString());
              foreach (HandlerBenchmark hb in handlerBenchmarks)
              {
                  if (hb.IsPercentUnique && IsAreaTargetTypeBenchmarkArea(hb))
                  {
                      // A benchmark that has run out of catchments gets an empty cell, so the
                      // remaining columns stay aligned with the header.
                      if (row <= hb.Catchments.Count - 1)
                      {
                          sb.Append("," + hb.Catchments[row].Catchnum);
                          rowHasCatchnum = true;
                      }
                      else
                      {
                          sb.Append(",");
                      }
                  }
              }
              // The loop ends on the first row where every selected benchmark has run out, and
              // that empty row is not written.
              if (!rowHasCatchnum)
              {
                  break;
              }
              tw.WriteLine(sb.ToString());
              rowsWritten++;
              row++;
          }
          tw.Close();

          //if no BAs, then write "no data" to csv
          if (rowsWritten == 0)
          {
            // No row written means no benchmark qualified. The file, which then holds only the
            // "OID" header, is overwritten with a single message line.
            tw = new StreamWriter(filename);
            tw.WriteLine("No unique BAs satisfy this %unique.");
            tw.Close();
          }

        }
        else
        {
            throw new FileOpenException("File is opened and cannot be overwritten! - " + filename);
        }
    }

    /// <summary>
    /// Writes one line per selected benchmark in the output row file's layout: name, area target,
    /// land+water area and AWI, land area and AWI, water area and AWI, target proportion, then the
    /// catchnums. The header line is the original header prefixed with "Unique BAs: ".
    /// </summary>
    private void CreateUniquePercentRowFile(List<HandlerBenchmark> handlerBenchmarks, string filename)
    {
        if (!FileUtils.IsFileOpen(filename))
        {
            TextWriter tw = new StreamWriter(filename);
            tw.WriteLine("Unique BAs: " + _header);
            int rowsWritten = 0;
            //each row is a benchmark
            foreach (HandlerBenchmark hb in handlerBenchmarks)
            {
                StringBuilder sb = new StringBuilder();
                AggregationStatistic stats;
                // The Count > 0 guard keeps hb.Catchments[0] from being read on a benchmark with
                // no catchments.
                if (hb.IsPercentUnique && IsAreaTargetTypeBenchmarkArea(hb) && hb.Catchments.Count > 0)
                {
                    stats = hb.AggregationStats;
                    // Values are written with default double formatting, unrounded, unlike the
                    // attribute file, which rounds to 4 decimals.
                    sb.Append((string.IsNullOrEmpty(_benchmarkIdentifier) ? hb.Name : _benchmarkIdentifier + "_" + hb.Catchments[0].Catchnum.ToString()) + "," + (stats.AreaTarget).ToString() + "," + (stats.CumulativeArea_LandWater).ToString() + "," + (stats.AreaWeightedMeanIntactness_LandWater).ToString() + "," + (stats.CumulativeArea_Land).ToString() + "," + (stats.AreaWeightedMeanIntactness_Land).ToString() + "," + (stats.CumulativeArea_Water).ToString() + "," + (stats.AreaWeightedMeanIntactness_Water).ToString() + "," + (stats.AreaTargetProportion).ToString());
                    foreach (HandlerCatchment hc in hb.Catchments)
                    {
                        sb.Append("," + hc.Catchnum.ToString());
                    }
                    tw.WriteLine(sb.ToString());
                    rowsWritten++;
                }
            }
            tw.Close();

            //if no rows were written, then write "no data" on first row of output file.
            if (rowsWritten == 0)
            {
              // As in the column file, an empty selection replaces the header-only file with the
              // message line.
              tw = new StreamWriter(filename);
              tw.WriteLine("No unique BAs satisfy this %unique.");
              tw.Close();
            }
        }
        else
        {
            throw new FileOpenException("File is opened and cannot be overwritten! - " + filename);
        }
    }

    /// <summary>
    /// Create a column file of the upstream catchments of each unique benchmark area.
    /// </summary>
    /// <param name="upstreamRowFile"></param>
    /// <param name="handlerBenchmarks"></param>
    private void CreateUpstreamColumnFile(string upstreamRowFile, List<HandlerBenchmark> handlerBenchmarks)
    {
      // Writes upstream catchments as columns, one per unique BA read from the upstream row file.
      // When no row belongs to a unique BA, no file is written at all. Benchmarks with no upstream
      // catchments get neither a header cell nor data cells.
      List<HandlerBenchmarkRow> upstreamBenchmarks = ReadUpDownstreamRowFile(upstreamRowFile, handlerBenchmarks, ColumnFileType.Upstream);

      if (upstreamBenchmarks.Count > 0)
      {
        string intactness = Math.Round(_benchmarkIntactness * 100, 0).ToString(),
             targProp = Math.Round(_areaTargetProportion * 100, 0).ToString();
        string filename = Path.Combine(_outputDir, _outputDatePrefix + "_BLIT_i" + intactness + "_t" + targProp + "_UPSTREAM_CATCHMENTS_COLUMN.csv");
        //test if file exists and return message if "File is opened and cannot be overwritten".
        if (!FileUtils.IsFileOpen(filename))
        {
          //prepare output file
          TextWriter twOut = new StreamWriter(filename);

          //create heading in output file row oriented
          StringBuilder sb = new StringBuilder("OID");
          for (int i = 0; i < upstreamBenchmarks.Count; i++)
          {
              // Skipping empty catchment lists here has to match the skip in the data loop below,
              // otherwise headings and columns would fall out of step.
              if (upstreamBenchmarks[i].Catchments.Count > 0)
              {
                  sb.Append("," + upstreamBenchmarks[i].BenchmarkID);
              }
          }
          twOut.WriteLine(sb.ToString());
          int row = 0;

          //loop through all the benchmarks, each catchment record is made into an output column
          bool keepGoing = true;
          while (keepGoing)
          {
            sb = new StringBuilder((row + 1).ToString());
            // keepGoing is reset on each row and set again only if some column still has a
            // catchnum at this row, so the loop ends after the first empty row without writing it.
            keepGoing = false;
            for (int i = 0; i < upstreamBenchmarks.Count; i++)
            {
              List<int> catchments = upstreamBenchmarks[i].Catchments;
              // Columns that still have values get the catchnum; exhausted columns get an empty
              // cell, and benchmarks with no catchments get nothing, matching the header.
              if (row < catchments.Count && catchments.Count > 0)
              {
                sb.Append("," + catchments[row]);
                keepGoing = true;
              }
              else if (catchments.Count > 0)
              {
                sb.Append(",");
              }
            }
            if (keepGoing)
            {
              twOut.WriteLine(sb.ToString());
            }
            row++;
          }
          twOut.Close();
        }
        else
        {
          throw new FileOpenException("File is opened and cannot be overwritten! - " + filename);
        }
      }

    }
    /// <summary>
    /// Same layout and rules as CreateUpstreamColumnFile, reading the downstream row file and
    /// writing the "_DOWNSTREAM_CATCHMENTS_COLUMN.csv" name.
    /// </summary>
    private void CreateDownstreamColumnFile(string downstreamRowFile, List<HandlerBenchmark> handlerBenchmarks)
    {
      List<HandlerBenchmarkRow> downstreamBenchmarks = ReadUpDownstreamRowFile(downstreamRowFile, handlerBenchmarks, ColumnFileType.Downstream);

      // An empty result, meaning no downstream row belongs to a unique BA, writes no file.
      if (downstreamBenchmarks.Count > 0)
      {
        string intactness = Math.Round(_benchmarkIntactness * 100, 0).ToString(),
             targProp = Math.Round(_areaTargetProportion * 100, 0).ToString();
        string filename = Path.Combine(_outputDir, _outputDatePrefix + "_BLIT_i" + intactness + "_t" + targProp + "_DOWNSTREAM_CATCHMENTS_COLUMN.csv");
        //test if file exists and return message if "File is opened and cannot be overwritten".
        if (!FileUtils.IsFileOpen(filename))
        {
          //prepare output file
          TextWriter twOut = new StreamWriter(filename);

          //create heading in output file row oriented
          StringBuilder sb = new StringBuilder("OID");
          for (int i = 0; i < downstreamBenchmarks.Count; i++)
          {
              if (downstreamBenchmarks[i].Catchments.Count > 0)
              {
                  sb.Append("," + downstreamBenchmarks[i].BenchmarkID);
              }
          }
          twOut.WriteLine(sb.ToString());
          int row = 0;

          //loop through all the benchmarks, each catchment record is made into an output column
          bool keepGoing = true;
          while (keepGoing)
          {
            sb = new StringBuilder((row + 1).ToString());
            keepGoing = false;
            for (int i = 0; i < downstreamBenchmarks.Count; i++)
            {
              List<int> catchments = downstreamBenchmarks[i].Catchments;
              if (row < catchments.Count && catchments.Count > 0)
              {
                sb.Append("," + catchments[row]);
                keepGoing = true;
              }
              else if (catchments.Count > 0)
              {
                sb.Append(",");
              }
            }
            if (keepGoing)
            {
              twOut.WriteLine(sb.ToString());
            }
            row++;
          }
          twOut.Close();
        }
        else
        {
          throw new FileOpenException("File is opened and cannot be overwritten! - " + filename);
        }
      }
    }

    /// <summary>
    /// Create a file that can be manually inserted to reserveSeeds.csv to leverage attribute fields or when building reserve benchmark db import
    /// </summary>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="filename"></param>
    private void CreateUniqueBASeedReserveFile(List<HandlerBenchmark> handlerBenchmarks, string filename)
    {
      // One line per selected benchmark: its name, a fixed 0 in the AREATARGET field, then each
      // catchnum as a further field. Rows are therefore wider than the three-field header.
      // Selection uses IsPercentUnique, so this runs right after the percent-0 pass.
      if (!FileUtils.IsFileOpen(filename))
      {
        TextWriter tw = new StreamWriter(filename);
        string header = "RESERVENAME,AREATARGET,CATCHNUMS";
        tw.WriteLine(header);
        int rowsWritten = 0;

        foreach (HandlerBenchmark hb in handlerBenchmarks)
        {
          if (hb.IsPercentUnique && IsAreaTargetTypeBenchmarkArea(hb))
          {
            StringBuilder sb = new StringBuilder();
            // The name follows the same rule as the ranker and attribute files: hb.Name, or
            // identifier plus "_" plus the seed catchnum.
            sb.Append((string.IsNullOrEmpty(_benchmarkIdentifier) ? hb.Name : _benchmarkIdentifier + "_" + hb.Catchments[0].Catchnum.ToString()) + ",0");
            foreach (HandlerCatchment hc in hb.Catchments)
            {
              sb.Append("," + hc.Catchnum);
            }
            tw.WriteLine(sb.ToString());
            rowsWritten++;
          }
        }

        tw.Close();

        //if no rows were written, then write "no data" on first row of output file.
        if (rowsWritten == 0)
        {
          // With nothing selected, the header-only file is replaced by the message line.
          tw = new StreamWriter(filename);
          tw.WriteLine("No unique BAs satisfy this %unique.");
          tw.Close();
        }
      }
      else
      {
        throw new FileOpenException("File is opened and cannot be overwritten! - " + filename);
      }

    }

    /// <summary>
    /// Read an upstream or downstream row file and keep the rows whose benchmark is a unique benchmark area.
    /// </summary>
    /// <param name="upDownstreamRowFile"></param>
    /// <param name="handlerBenchmarks"></param>
    /// <param name="fileType"></param>
    /// <returns></returns>
    private List<HandlerBenchmarkRow> ReadUpDownstreamRowFile(string upDownstreamRowFile, List<HandlerBenchmark> handlerBenchmarks, ColumnFileType fileType)
    {
      List<HandlerBenchmarkRow> benchmarkRows = new List<HandlerBenchmarkRow>();
      int lineCount = 0;
      using (TextReader tr = new StreamReader(new FileStream(upDownstreamRowFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
      {
        string line;
        while ((line = tr.ReadLine()) != null)
        {
          // lineCount also counts the header, which is why the benchmark index below is lineCount
          // - 1.
          if (lineCount > 0)
          {
            HandlerBenchmarkRow benchmarkRow = new HandlerBenchmarkRow();
            benchmarkRow.Catchments = new List<int>();
            string[] parts = line.Split(new string[] { "," }, StringSplitOptions.None);
            // Row n belongs to benchmark n of the output row file. This selection uses IsUnique, not
            // IsPercentUnique, so up/downstream files cover all unique BAs regardless of percent
            // settings. Field 0 becomes the column heading and catchnums start at field 2.
            HandlerBenchmark hb = handlerBenchmarks[lineCount - 1];
            if (hb.IsUnique && IsAreaTargetTypeBenchmarkArea(hb))
            {
              for (int i = 0; i < parts.Length; i++)
              {
                // Fields 0 and 1 both assign parts[0], so field 1's content is never used.
                if (i <= 1)
                {
                  benchmarkRow.BenchmarkID = parts[0];
                }
                else
                {
                  string value = parts[i];
                  // Convert.ToInt32 raises FormatException or OverflowException for text that is
                  // not an in-range integer. Either is replaced by InvalidDataException naming the
                  // file type, path, value and row.
                  try
                  {
                    int catchnum = Convert.ToInt32(value);
                    benchmarkRow.Catchments.Add(catchnum);
                  }
                  catch
                  {
                    throw new InvalidDataException("Invalid catchnum in builder " + Enum.GetName(typeof(ColumnFileType), fileType) + " row file.\n\n" + upDownstreamRowFile + "\nValue: " + value + "\nRow: " + lineCount);
                  }
                }
              }
              benchmarkRows.Add(benchmarkRow);
            }
          }
          lineCount++;
        }
        tr.Close();
      }

      // Runs after the whole file is read. Fewer than two lines means there is no data row, so an
      // empty or header-only file is rejected even though reading it succeeded.
      if (lineCount < 2)
      {
        throw new InvalidFileTypeException("File does not appear to be a builder " + Enum.GetName(typeof(ColumnFileType), fileType) + " row file.");
      }
      return benchmarkRows;
    }

    #region helper methods
    /// <summary>
    /// Use the selected area target to record whether the area is greater than target.  _areaTargetType is set in ReadOutputRowFile()
    /// </summary>
    /// <param name="hb"></param>
    /// <returns></returns>
    private bool IsAreaTargetTypeExceedsTarget(HandlerBenchmark hb)
    {
      // Picks the area flag matching _areaTargetType: land, water, or land plus water. Any other
      // value throws a plain Exception, so a type outside these three stops the summary.
      switch (_areaTargetType)
      { 
        case AreaTargetType.Land :
          if (hb.IsLandAreaExceedsTarget)
          {
            return true;
          }
          break;
        case AreaTargetType.Water:
          if (hb.IsWaterAreaExceedsTarget)
          {
            return true;
          }
          break;
        case AreaTargetType.LandWater :
          if (hb.IsLandWaterAreaExceedsTarget)
          {
            return true;
          }
          break;
        default:
          throw new Exception();
      }
      return false;
    }
    /// <summary>
    /// When summarizing the area target proportion will determine how many BAs there are.
    /// </summary>
    /// <param name="hb"></param>
    /// <returns></returns>
    private bool IsAreaTargetTypeBenchmarkArea(HandlerBenchmark hb)
    {
      // A benchmark area needs the area flag for the selected type plus the land-plus-water AWI
      // flag. The AWI test is the same for all three types. Any other type value throws.
      switch (_areaTargetType)
      {
        case AreaTargetType.Land:
          if (hb.IsLandAreaExceedsTarget && hb.IsAWILandWaterExceedsThreshold)
          {
            return true;
          }
          break;
        case AreaTargetType.Water:
          if (hb.IsWaterAreaExceedsTarget && hb.IsAWILandWaterExceedsThreshold)
          {
            return true;
          }
          break;
        case AreaTargetType.LandWater:
          if (hb.IsLandWaterAreaExceedsTarget && hb.IsAWILandWaterExceedsThreshold)
          {
            return true;
          }
          break;
        default:
          throw new Exception();
      }
      return false;
    }
    /// <summary>
    /// Gets the area target types in plain English for use in all text (including output file .csv's)
    /// </summary>
    /// <returns></returns>
    private string GetAreaTargetTypeName()
    {
      // The label returned here is what the stats file prints wherever it names the area being
      // compared with the area target.
      switch (_areaTargetType)
      {
        case AreaTargetType.Land:
          return "Terrestrial";
        case AreaTargetType.Water:
          return "Aquatic";
        case AreaTargetType.LandWater:
          return "Aquatic + Terrestrial";
        default:
          throw new Exception();
      }
    }
    #endregion
    /// <summary>
    /// Pairs a catchnum with the number of unique BAs that contain it; used only by
    /// CreateUniqueCatchmentFile.
    /// </summary>
    private class CatchmentCount
    {
      public int CatchNum { get; set; }
      public int Count { get; set; }
      public CatchmentCount(int catchnum, int count)
      {
        this.CatchNum = catchnum;
        this.Count = count;
      }
    }
    /// <summary>
    /// Gathers the catchments of every unique BA, selected by IsUnique rather than IsPercentUnique,
    /// sorts them, and counts each catchnum's occurrences. The counts go to
    /// "&lt;prefix&gt;_i&lt;int&gt;_t&lt;prop&gt;_CATCH.csv" with one "Catchnum,Count" line per
    /// distinct catchnum.
    /// </summary>
    private void CreateUniqueCatchmentFile(List<HandlerBenchmark> handlerBenchmarks)
    {
      List<HandlerCatchment> allCatchments = new List<HandlerCatchment>();
      //add catchments to list
      foreach (HandlerBenchmark hb in handlerBenchmarks)
      {
        if (hb.IsUnique && IsAreaTargetTypeBenchmarkArea(hb))
        {
          for (int i = 0; i < hb.Catchments.Count; i++)
          {
            HandlerCatchment hc = new HandlerCatchment(hb.Catchments[i].Catchnum);
            hc.AreaLand = hb.Catchments[i].AreaLand;
            hc.AreaWater = hb.Catchments[i].AreaWater;
            allCatchments.Add(hc);
          }
        }
      }

      // Sorting groups equal catchnums together so the run-length count below can work in one
      // pass.
      allCatchments.Sort();
      List<CatchmentCount> catchmentCount = new List<CatchmentCount>();

      //count catchments
      int index = 0;
      // Run-length count: sorted catchnums 5, 5, 7 yield (5, 2) and (7, 1). An empty list skips
      // the loop and leaves only the header in the file.
      while (index < allCatchments.Count)
      {
        int current = allCatchments[index].Catchnum;
        CatchmentCount cc = new CatchmentCount(current, 0);
        while (current == allCatchments[index].Catchnum)
        {
          cc.Count++;
          index++;
          // Stops the inner loop at the end of the list, so the comparison above never indexes
          // past it.
          if (index >= allCatchments.Count)
          {
            break;
          }
        }
        catchmentCount.Add(cc);
      }
      string intactness = Math.Round(_benchmarkIntactness * 100, 0).ToString(),
           targProp = Math.Round(_areaTargetProportion * 100, 0).ToString();
      // This name uses "_i…_t…" without the "_BLIT" part that most other outputs carry.
      string filename = Path.Combine(_outputDir, _outputDatePrefix + "_i" + intactness + "_t" + targProp + "_CATCH.csv");
      if (!FileUtils.IsFileOpen(filename))
      {
        TextWriter tw = new StreamWriter(filename);
        tw.WriteLine("Catchnum,Count");
        foreach (CatchmentCount cc in catchmentCount)
        {
          tw.WriteLine(cc.CatchNum + "," + cc.Count);
        }
        tw.Close();
      }
      else
      {
        throw new FileOpenException("File is opened and cannot be overwritten! - " + filename);
      }
    }
    /// <summary>
    /// Writes one attribute line per unique BA, selected by IsUnique, with all statistics rounded
    /// to 4 decimals. Name holds hb.Name, and PBx holds the identifier form when
    /// _benchmarkIdentifier is set, otherwise hb.Name again.
    /// </summary>
    private void CreateUniqueBenchmarkAreaAttributeFile(List<HandlerBenchmark> handlerBenchmarks)
    {
      string intactness = Math.Round(_benchmarkIntactness * 100, 0).ToString(),
             targProp = Math.Round(_areaTargetProportion * 100, 0).ToString();
      string filename = _outputDatePrefix + "_BLIT_i" + intactness + "_t" + targProp + "_COLUMN_All_Unique_BAs_attributes.csv";

      TextWriter tw = new StreamWriter(Path.Combine(_outputDir, filename));
      tw.WriteLine("Name,PBx,Area_Target,Area_PB,AWI_PB,Area_Terr,AWI_Terr,Area_Aqua,AWI_Aqua,Area_Targ_Prop");
      foreach (HandlerBenchmark hb in handlerBenchmarks)
      {
        if (hb.IsUnique && IsAreaTargetTypeBenchmarkArea(hb))
        {
          AggregationStatistic stats = hb.AggregationStats;
          string s = hb.Name + "," +
                     (string.IsNullOrEmpty(_benchmarkIdentifier) ? hb.Name : _benchmarkIdentifier + "_" + hb.Catchments[0].Catchnum) + "," +
                     Math.Round(stats.AreaTarget, 4) + "," +
                     Math.Round(stats.CumulativeArea_LandWater, 4) + "," +
                      Math.Round(stats.AreaWeightedMeanIntactness_LandWater, 4) + "," +
                     Math.Round(stats.CumulativeArea_Land, 4) + "," +
                     Math.Round(stats.AreaWeightedMeanIntactness_Land, 4) + "," +
                     Math.Round(stats.CumulativeArea_Water, 4) + "," +
                     Math.Round(stats.AreaWeightedMeanIntactness_Water, 4) + "," +
                     Math.Round(stats.AreaTargetProportion, 4);
          tw.WriteLine(s);
        }
      }
      tw.Close();
    }

    /// <summary>
    /// Builds a grid over every pair of summary intactness and area target proportion. For each
    /// pair it counts the unique PBs whose land-plus-water AWI and stored AreaTargetProportion both
    /// reach the pair's values. For example, two intactness values and two proportions give four
    /// output lines.
    /// </summary>
    private void CreateSummaryFile(List<HandlerBenchmark> handlerBenchmarks)
    {
        string summaryBaseFilename = _outputDatePrefix + "_Summary_Inputs.csv";


        TextWriter summaryTw = new StreamWriter(Path.Combine(_outputDir, summaryBaseFilename));
        summaryTw.WriteLine("Intactness,AreaPercent,Count");
        foreach (double summaryIntactness in _summaryIntactnessValues)
        {
            foreach (double summaryTargetProportion in _summaryAreaTargetProportions)
            {
                int count = 0;
                foreach (HandlerBenchmark hb in handlerBenchmarks)
                {
                    if (hb.IsUnique)
                    {
                        // All three cases apply the same test. The switch only makes an undefined
                        // _areaTargetType throw before anything is counted for it.
                        switch (_areaTargetType)
                        {
                            case (AreaTargetType.Land):
                                if (hb.AggregationStats.AreaWeightedMeanIntactness_LandWater >= summaryIntactness &&
                                    hb.AggregationStats.AreaTargetProportion >= summaryTargetProportion)
                                {
                                    count++;
                                }
                                break;
                            case (AreaTargetType.Water):
                                if (hb.AggregationStats.AreaWeightedMeanIntactness_LandWater >= summaryIntactness &&
                                    hb.AggregationStats.AreaTargetProportion >= summaryTargetProportion)
                                {
                                    count++;
                                }
                                break;
                            case (AreaTargetType.LandWater):
                                if (hb.AggregationStats.AreaWeightedMeanIntactness_LandWater >= summaryIntactness &&
                                    hb.AggregationStats.AreaTargetProportion >= summaryTargetProportion)
                                {
                                    count++;
                                }
                                break;
                            default:
                                throw new Exception();
                        }
                    }
                }
                // The leading "" makes the + a string concatenation, so each double is written
                // with default formatting.
                summaryTw.WriteLine("" +summaryIntactness + "," + summaryTargetProportion + "," + count);
            }
        }
        summaryTw.Close();
    }
    #endregion

    /// <summary>
    /// Raises StatusChanged synchronously, so handlers run on the processing thread before the next
    /// step starts.
    /// </summary>
    private void OnStatusChanged(string text)
    {
        StatusChanged(this, new StatusEventArgs(text));
    }
  }
}
