/*
 * Loads seed selections from tables. SeedCatchmentTable turns each row into one catchment number
 * plus an area target. SeedReserveTable turns each row into a named reserve: an area target
 * followed by a run of catchment numbers in the trailing columns. Both readers look up every
 * header index with TableReader before reading any row, and throw HeaderException if a header is
 * missing. They then parse rows until ReadRow returns null, and throw InvalidDataException naming
 * the file, value and row at the first bad cell.
 */
using System;
using System.Collections.Generic;
using BenchmarkBuilder.Exceptions;
using BenchmarkBuilder.Table;

namespace BenchmarkBuilder.Models.SeedModel
{
    class SeedCatchmentTable
    {
        public string Filename { get; private set; }
        public List<SeedCatchment> Records { get; private set; }
        public int RecordCount { get; private set; }

        /// <summary>
        /// The whole table is read here, and Records keeps the file's row order because nothing
        /// sorts it.
        /// </summary>
        public SeedCatchmentTable(string filename, string tablename, string catchnumheader, string areatargetheader)
        {
            Filename = filename;
            ReadFile(filename, tablename, catchnumheader, areatargetheader);
        }

        private void ReadFile(string filename, string tablename, string catchnumheader, string areatargetheader)
        {
            List<SeedCatchment> seedCatchments = new List<SeedCatchment>();
            SeedCatchment entry = null;
            TableReader tableReader = new TableReader(filename, tablename);

            // Catchnum Header
            int catchnumidx = tableReader.GetHeaderIndex(catchnumheader);
            // A negative index means the header text was not found, so the column cannot be
            // located.
            if (catchnumidx < 0)
            {
                throw new HeaderException("Catchnum header incorrect for Seed List data source!");
            }

            // Area Target Header
            int areatargetidx = tableReader.GetHeaderIndex(areatargetheader);
            if (areatargetidx < 0)
            {
                throw new HeaderException("Area Target header incorrect for Seed List data source!");
            }

            int recordCount = 0;
            List<string> data;
            while ((data = tableReader.ReadRow()) != null)
            {
                entry = new SeedCatchment();

                // Catchnum
                string val = data[catchnumidx].Trim();
                // The trimmed value decides validity and is shown in the error message.
                if (Quamezo.Utilities.Numeric.IsInteger(val))
                {
                    entry.Catchnum = System.Convert.ToInt32(data[catchnumidx]);
                }
                else
                {
                    throw new InvalidDataException("Catchnum is invalid in Seed List data source.\n\n" + filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow);
                }

                // Area Target
                val = data[areatargetidx].Trim();
                // The raw cell is tested and converted here; val is kept only so the error message
                // shows the trimmed text.
                if (Quamezo.Utilities.Numeric.IsNumeric(data[areatargetidx]))
                {
                    entry.AreaTarget = System.Convert.ToDouble(data[areatargetidx]);
                }
                else
                {
                    throw new InvalidDataException("Area Target is invalid in Seed List data source.\n\n" + filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow);
                }

                // Add SeedCatchment item
                seedCatchments.Add(entry);

                recordCount++;
            }

            // These are assigned only after every row has parsed, so RecordCount always equals
            // Records.Count.
            Records = seedCatchments;
            RecordCount = recordCount;
        }
    }

    class SeedCatchment : IComparable<SeedCatchment>
    {
        /// <summary>
        /// Catchment seed catchment number
        /// </summary>
        public int Catchnum { get; set; }

        /// <summary>
        /// Catchment seed target number
        /// </summary>
        public double AreaTarget { get; set; }


        public SeedCatchment()
        {
        }

        public SeedCatchment(int cnum, double areaTarget)
        {
            Catchnum = cnum;
            AreaTarget = areaTarget;
        }

        /// <summary>
        /// Orders seeds by ascending Catchnum for List.Sort. Equal numbers compare as 0, and
        /// List.Sort does not keep their file order.
        /// </summary>
        public int CompareTo(SeedCatchment other)
        {
            return Catchnum.CompareTo(other.Catchnum);
        }
    }


    class SeedReserve
    {
        public string Name
        {
            get;
            set;
        }

        public List<int> Catchnums
        {
            get;
            set;
        }

        public double AreaTarget
        {
            get;
            set;
        }

        /// <summary>
        /// ReadFile adds catchnums straight into this list, so it must exist before any row is
        /// parsed.
        /// </summary>
        public SeedReserve()
        {
            Catchnums = new List<int>();
        }

        /// <summary>
        /// The given list is stored by reference, so later changes to cnums show up in Catchnums.
        /// </summary>
        public SeedReserve(string reservename, List<int> cnums, double areaTarget)
        {
            Name = reservename;
            Catchnums = cnums;
            AreaTarget = areaTarget;
        }

    }

    class SeedReserveTable
    {
        public string Filename { get; private set; }
        public List<SeedReserve> Records { get; private set; }
        public int RecordCount { get; private set; }

        public SeedReserveTable(string filename, string tablename, string reservenameheader, string areatargetheader, string catchnumsheader)
        {
            Filename = filename;
            ReadFile(filename, tablename, reservenameheader, areatargetheader, catchnumsheader);
        }

        private void ReadFile(string filename, string tablename, string reservenameheader, string areatargetheader, string catchnumsheader)
        {
            List<SeedReserve> seedreserves = new List<SeedReserve>();
            SeedReserve entry = null;
            TableReader tableReader = new TableReader(filename, tablename);

            // Catchnum Header
            int catchnumidx = tableReader.GetHeaderIndex(catchnumsheader);
            // Headers are checked in the order catchnums, area target, name, so only the first
            // missing one is reported.
            if (catchnumidx < 0)
            {
                throw new HeaderException("Catchnums header incorrect for Seed List data source!");
            }

            // Area Target Header
            int areatargetidx = tableReader.GetHeaderIndex(areatargetheader);
            if (areatargetidx < 0)
            {
                throw new HeaderException("Area Target header incorrect for Seed List data source!");
            }

            // Reserve Name Header
            int reservenameidx = tableReader.GetHeaderIndex(reservenameheader);
            if (reservenameidx < 0)
            {
                throw new HeaderException("Reserve Name header incorrect for Seed List data source!");
            }


            int recordCount = 0;
            List<string> data;
            while ((data = tableReader.ReadRow()) != null)
            {
                // A fresh reserve per row gives each row its own Catchnums list.
                entry = new SeedReserve();

                // Name
                entry.Name = data[reservenameidx];

                // Area Target
                string val = data[areatargetidx].Trim();
                // Unlike the catchnum cells, this value is parsed as a double, so a fractional
                // area target is accepted.
                if (Quamezo.Utilities.Numeric.IsNumeric(data[areatargetidx]))
                {
                    entry.AreaTarget = System.Convert.ToDouble(data[areatargetidx]);
                }
                else
                {
                    throw new InvalidDataException("Area Target is invalid in Seed List data source.\n\n" + filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow);
                }

                // Catchnums
                if (data.Count - catchnumidx > 0)
                {
                    // Get Catchnums
                    for (int i=catchnumidx; i<data.Count; i++)
                    {
                        // Every cell from the catchnums column to the end of the row is read as a
                        // catchment number, so any column after that header is also taken as a
                        // catchnum. For example, with the header at index 2 and a five-cell row,
                        // cells 2, 3 and 4 give three catchnums.
                        val = data[i];
                        if (Quamezo.Utilities.Numeric.IsInteger(val))
                        {
                            entry.Catchnums.Add(System.Convert.ToInt32(val));
                        }
                        else
                        {
                            // The column is reported 1-based (i + 1), so index 2 appears as Col:
                            // 3.
                            throw new InvalidDataException("Catchnum is invalid in Seed List data source.\n\n" + filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow + " Col: " + (i + 1));
                        }
                    }
                }
                else
                {
                    // This is reached when the row ends before the catchnums column, so a reserve
                    // with no catchments is rejected.
                    throw new InvalidDataException("Not enough catchments.\n\n" + filename + "\nRow: " + tableReader.CurrentRow);
                }


                // Add SeedReserve
                seedreserves.Add(entry);

                recordCount++;
            }

            Records = seedreserves;
            RecordCount = recordCount;
        }
    }
}
