/*
 * Loads the catchment table from a PAT source into Catchment records and links each record to its
 * neighbours. The constructor reads every row through TableReader and parses and checks each
 * field. It then sorts the records and numbers each one by its position. Only after that does it
 * read the neighbour pairs, because resolving a neighbour to a position is a binary search over
 * the sorted list. GetIndex serves both the neighbour step and callers. A bad header or value
 * stops loading with an exception that names the field.
 */
using System;
using System.Collections.Generic;
using Quamezo.Utilities;
using BenchmarkBuilder.Table;
using BenchmarkBuilder.Exceptions;

namespace BenchmarkBuilder.Models.CatchmentModel
{
    /// <summary>
    /// The catchments of the PAT, one record per row, sorted by Catchnum so that a record's Index
    /// is its position in Records; each record's Neighbors come from the neighbour table.
    /// </summary>
    class CatchmentTable
    {
        /// <summary>
        /// Kept only so that value errors can name the source file.
        /// </summary>
        private readonly string _filename;

        /// <summary>
        /// Set once by ReadFile. After construction the list is sorted and Records[i].Index == i
        /// for every i.
        /// </summary>
        public List<Catchment> Records { get; private set; }

        /// <summary>
        /// The order of steps matters. Sorting must come before numbering and before AddNeighbours,
        /// and every Neighbors list must exist before AddNeighbours adds to it. A header or value
        /// error escapes the constructor, so no partly built table is returned.
        /// </summary>
        public CatchmentTable(CatchmentNeighbourTable nbrTable, string filename, string tablename,
                              string arealandheader, string areawaterheader, string uidheader,
                              string catchnumheader, string subsubcodeheader, string basinheader,
                              string order1header, string order2header, string order3header,
                              string streamlengthheader, string intactnessheader, string zoneheader,
                              string isolatedheader)
        {
            _filename = filename;
            ReadFile(filename, tablename, arealandheader, areawaterheader, uidheader, catchnumheader,
                     subsubcodeheader, basinheader, order1header, order2header, order3header,
                     streamlengthheader, intactnessheader, zoneheader, isolatedheader);

            // Sort records, then each record's index is its position
            Records.Sort();
            for (int i = 0; i < Records.Count; i++)
            {
                Records[i].Index = i;
                // Every record gets a fresh list, so a record with no neighbour pairs ends with an
                // empty list, not null.
                Records[i].Neighbors = new List<CatchmentIndex>();
            }

            // Needs the sorted, numbered list, because GetIndex searches it and the neighbour
            // entries store these positions.
            AddNeighbours(nbrTable);
        }

        /// <summary>
        /// Position of the catchment with this catchment number in Records, or -1 when there is
        /// none.
        /// </summary>
        public int GetIndex(int catchnum)
        {
            // The probe carries only Catchnum, so a record is found only when Catchment's
            // comparison rests on Catchnum alone. If two records share a Catchnum, either position
            // may come back.
            int idx = Records.BinarySearch(new Catchment { Catchnum = catchnum });
            // BinarySearch returns the negative complement of the insertion point when nothing
            // matches. Every such value is folded into -1.
            return idx < 0 ? -1 : idx;
        }

        /// <summary>
        /// A neighbour that is not in the PAT has no index and is left out. Each catchment's
        /// neighbours are kept in catchnum order, whatever order the neighbour table has.
        /// </summary>
        private void AddNeighbours(CatchmentNeighbourTable nbrTable)
        {
            foreach (CatchmentNeighbour nbr in nbrTable.Records)
            {
                // A pair is added only to the record of nbr.Catchnum. A link therefore shows in
                // both records only when the table lists it both ways. Example: the pair (10, 999)
                // is dropped at the check below, because 999 has no position.
                int idx = GetIndex(nbr.Catchnum);
                int nbridx = GetIndex(nbr.NeighbourCatchnum);
                if (idx >= 0 && nbridx >= 0)
                {
                    // Nothing removes repeats, so a pair listed twice in the neighbour table gives
                    // two entries.
                    Records[idx].Neighbors.Add(new CatchmentIndex(nbr.NeighbourCatchnum, nbridx));
                }
            }
            foreach (Catchment catchment in Records)
            {
                // Index is the position in the Catchnum-sorted list, so ordering by Index is
                // ordering by Catchnum.
                catchment.Neighbors.Sort((a, b) => a.Index.CompareTo(b.Index));
            }
        }

        private void ReadFile(string filename, string tablename, string arealandheader, string areawaterheader,
                              string uidheader, string catchnumheader, string subsubcodeheader, string basinheader,
                              string order1header, string order2header, string order3header,
                              string streamlengthheader, string intactnessheader, string zoneheader,
                              string isolatedheader)
        {
            // Rows are gathered locally and given to Records only after the last row parses. A
            // failing row therefore leaves Records unset.
            List<Catchment> catchments = new List<Catchment>();
            TableReader tableReader = new TableReader(filename, tablename);

            // All headers are resolved before any row is read, so a misnamed column fails at once.
            // The last argument is only the field name used in messages.
            int arealandidx = GetHeaderIndex(tableReader, arealandheader, "Area Land");
            int areawateridx = GetHeaderIndex(tableReader, areawaterheader, "Area Water");
            int uididx = GetHeaderIndex(tableReader, uidheader, "UId");
            int catchnumidx = GetHeaderIndex(tableReader, catchnumheader, "Catchnum");
            int subsubcodeidx = GetHeaderIndex(tableReader, subsubcodeheader, "SubSubCode");
            int basinidx = GetHeaderIndex(tableReader, basinheader, "Basin");
            int order1idx = GetHeaderIndex(tableReader, order1header, "Order1");
            int order2idx = GetHeaderIndex(tableReader, order2header, "Order2");
            int order3idx = GetHeaderIndex(tableReader, order3header, "Order3");
            int streamlengthidx = GetHeaderIndex(tableReader, streamlengthheader, "Stream Length");
            int intactnessidx = GetHeaderIndex(tableReader, intactnessheader, "Intactness");
            int zoneidx = GetHeaderIndex(tableReader, zoneheader, "Zone");
            int isolatedidx = GetHeaderIndex(tableReader, isolatedheader, "Isolated");

            List<string> data;
            // ReadRow returns null at the end of the table. An empty table gives an empty Records
            // list.
            while ((data = tableReader.ReadRow()) != null)
            {
                Catchment entry = new Catchment();
                entry.AreaLand = GetDouble(tableReader, data[arealandidx], "Area Land");
                entry.AreaWater = GetDouble(tableReader, data[areawateridx], "Area Water");
                entry.SkelUId = GetInteger(tableReader, data[uididx], "UId");
                entry.Catchnum = GetInteger(tableReader, data[catchnumidx], "Catchnum");
                // Text fields are only trimmed, never checked, so empty codes are accepted.
                entry.SubSubCode = data[subsubcodeidx].Trim();
                entry.Basin = GetInteger(tableReader, data[basinidx], "Basin");
                entry.Order1 = data[order1idx].Trim();
                entry.Order2 = GetInteger(tableReader, data[order2idx], "Order2");
                entry.Order3 = data[order3idx].Trim();
                // This is string concatenation, not addition: Order1 "1" and Order3 "2" give "12".
                entry.Order1_3 = entry.Order1 + entry.Order3;
                entry.StreamLength = GetDouble(tableReader, data[streamlengthidx], "Stream Length");
                entry.Intactness = GetDouble(tableReader, data[intactnessidx], "Intactness");
                entry.Zone = GetInteger(tableReader, data[zoneidx], "Zone");
                entry.IsIsolated = GetInteger(tableReader, data[isolatedidx], "Isolated");

                // Add record
                catchments.Add(entry);
            }

            Records = catchments;
        }

        private static int GetHeaderIndex(TableReader tableReader, string header, string name)
        {
            int idx = tableReader.GetHeaderIndex(header);
            // A negative index from TableReader means the header is not in the table.
            if (idx < 0)
            {
                // The message uses the display name, not the header that was passed. A header
                // "Bassin" given for Basin reports "Basin header incorrect...".
                throw new HeaderException(name + " header incorrect for PAT data source!");
            }
            return idx;
        }

        private int GetInteger(TableReader tableReader, string value, string name)
        {
            string val = value.Trim();
            // The value is trimmed before the check, so surrounding blanks are accepted. A value
            // that fails Numeric.IsInteger never reaches Convert.
            if (!Numeric.IsInteger(val))
            {
                throw InvalidValue(tableReader, val, name);
            }
            return Convert.ToInt32(val);
        }

        private double GetDouble(TableReader tableReader, string value, string name)
        {
            string val = value.Trim();
            // Same steps as GetInteger, but it accepts any value that Numeric.IsNumeric passes.
            if (!Numeric.IsNumeric(val))
            {
                throw InvalidValue(tableReader, val, name);
            }
            return Convert.ToDouble(val);
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write throw InvalidValue(...).
        /// The compiler then sees that the calling method ends there.
        /// </summary>
        private InvalidDataException InvalidValue(TableReader tableReader, string val, string name)
        {
            // CurrentRow is read when the exception is built, so the message points at the row
            // being parsed.
            return new InvalidDataException(name + " is invalid in PAT data source.\n\n" + _filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow);
        }
    }
}
