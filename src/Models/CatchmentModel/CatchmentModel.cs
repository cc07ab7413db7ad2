using System;
using System.Collections.Generic;
using Quamezo.Utilities;
using BenchmarkBuilder.Table;
using BenchmarkBuilder.Exceptions;
using System.Windows.Forms;

namespace BenchmarkBuilder.Models.CatchmentModel
{
    /// <summary>
    /// Wraps a catchment's index with its order values; CompareTo uses only Order1_3, compared
    /// ordinally so results do not depend on culture.
    /// </summary>
    class CatchmentIndexOrder : IComparable<CatchmentIndexOrder>
    {
        /// <summary>
        /// Index of catchment in Catchment list
        /// </summary>
        public CatchmentIndex CatchIndex { get; set; }

        /// <summary>
        /// Catchment Order 1
        /// </summary>
        public string Order1 { get; set; }

        /// <summary>
        /// Catchment Order 2
        /// </summary>
        public int Order2 { get; set; }

        /// <summary>
        /// Catchment Order 3
        /// </summary>
        public string Order3 { get; set; }

        /// <summary>
        /// Catchment Order 1 + Order 3 (used for sorting catchments)
        /// </summary>
        public string Order1_3 { get; set; }


        public CatchmentIndexOrder()
        {
        }

        public CatchmentIndexOrder(CatchmentIndex catchidx, string ord1, int ord2, string ord3, string ord1_3)
        {
            CatchIndex = catchidx;
            Order1 = ord1;
            Order2 = ord2;
            Order3 = ord3;
            Order1_3 = ord1_3;
        }

        public int CompareTo(CatchmentIndexOrder other)
        {
            return string.Compare(Order1_3, other.Order1_3, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// A neighbour link between two catchment numbers; sorting uses only Catchnum, so all links
    /// from one catchment end up next to each other.
    /// </summary>
    class CatchmentNeighbour : IComparable<CatchmentNeighbour>
    {
        /// <summary>
        /// Catchment catchment number
        /// </summary>
        public int Catchnum { get; set; }

        /// <summary>
        /// Catchment neighbours catchment number
        /// </summary>
        public int NeighbourCatchnum { get; set; }


        public CatchmentNeighbour()
        {
        }

        public CatchmentNeighbour(int cnum, int neighbour)
        {
            Catchnum = cnum;
            NeighbourCatchnum = neighbour;
        }

        public int CompareTo(CatchmentNeighbour other)
        {
            return Catchnum.CompareTo(other.Catchnum);
        }
    }


    /// <summary>
    /// One record per row, each a single catchment-to-neighbour link; a catchment with several
    /// neighbours appears on several rows.
    /// </summary>
    class CatchmentNeighbourTable
    {
        public string Filename { get; private set; }
        public List<CatchmentNeighbour> Records { get; private set; }
        public int RecordCount { get; private set; }

        public CatchmentNeighbourTable(string filename, string tablename, string catchnumheader, string nbrcatchnumheader)
        {
            Filename = filename;
            ReadFile(filename, tablename, catchnumheader, nbrcatchnumheader);

            // Sort records
            Records.Sort();
        }

        private void ReadFile(string filename, string tablename, string catchnumheader, string nbrcatchnumheader)
        {
            List<CatchmentNeighbour> catchmentNeighbours = new List<CatchmentNeighbour>();
            CatchmentNeighbour entry = null;
            TableReader tableReader = new TableReader(filename, tablename);

            // Catchnum Header
            int catchnumidx = tableReader.GetHeaderIndex(catchnumheader);
            if (catchnumidx < 0)
            {
                throw new HeaderException("Catchnum header incorrect for Neighbour data source!");
            }

            // Neighbour Catchnum Header
            int nbrcatchnumidx = tableReader.GetHeaderIndex(nbrcatchnumheader);
            if (nbrcatchnumidx < 0)
            {
                throw new HeaderException("Neighbour Catchnum header incorrect for Neighbour data source!");
            }
            
            int recordCount = 0;
            List<string> data;
            while ((data = tableReader.ReadRow()) != null)
            {
                entry = new CatchmentNeighbour();

                // Catchnum
                string val = data[catchnumidx].Trim();
                if (Numeric.IsInteger(val))
                {
                    entry.Catchnum = Convert.ToInt32(val);
                }
                else
                {
                    throw new InvalidDataException("Catchnum is invalid in Neighbour data source.\n\n" + filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow);
                }

                // Neighbour Catchnum
                val = data[nbrcatchnumidx].Trim();
                if (Numeric.IsInteger(val))
                {
                    entry.NeighbourCatchnum = Convert.ToInt32(val);
                }
                else
                {
                    throw new InvalidDataException("Neighbour Catchnum is invalid in Neighbour data source.\n\n" + filename + "\nValue: " + val + "\nRow: " + tableReader.CurrentRow);
                }

                // Add record
                catchmentNeighbours.Add(entry);

                recordCount++;
            }

            Records = catchmentNeighbours;
            RecordCount = recordCount;
        }
    }

    /// <summary>
    /// Pairs a catchment number with its position in a collection so lookups can go straight to the
    /// item by index.
    /// </summary>
    class CatchmentIndex
    {
        /// <summary>
        /// Catchment catchment number
        /// </summary>
        public int Catchnum { get; set; }

        /// <summary>
        /// Index of item in collection
        /// </summary>
        public int Index { get; set; }


        public CatchmentIndex(int cnum, int idx)
        {
            Catchnum = cnum;
            Index = idx;
        }
    }

    /// <summary>
    /// Catchments compare by Catchnum only, so a sorted list can be searched by catchment number.
    /// </summary>
    class Catchment : IComparable<Catchment>
    {
        /// <summary>
        /// Catchment Land Area
        /// </summary>
        public double AreaLand { get; set; }

        /// <summary>
        /// Catchment Water Area
        /// </summary>
        public double AreaWater { get; set; }

        /// <summary>
        /// Catchment skeleton unique ID
        /// </summary>
        public int SkelUId { get; set; }

        /// <summary>
        /// Catchment catchment number
        /// </summary>
        public int Catchnum { get; set; }

        /// <summary>
        /// Catchment sub-sub code / AOP Attribute Code
        /// </summary>
        public string SubSubCode { get; set; }

        /// <summary>
        /// Catchment intactness
        /// </summary>
        public double Intactness { get; set; }

        /// <summary>
        /// Index of catchment in Catchment list
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// List of catchments neighbouring this one
        /// </summary>
        public List<CatchmentIndex> Neighbors { get; set; }

        /// <summary>
        /// Catchment stream unique ID
        /// </summary>
        public int StreamUId { get; set; }

        /// <summary>
        /// Catchment Basin ID
        /// </summary>
        public int Basin { get; set; }

        /// <summary>
        /// Catchment Order 1
        /// </summary>
        public string Order1 { get; set; }

        /// <summary>
        /// Catchment Order 2
        /// </summary>
        public int Order2 { get; set; }

        /// <summary>
        /// Catchment Order 3
        /// </summary>
        public string Order3 { get; set; }

        /// <summary>
        /// Catchment Order 1 + Order 3 (used for sorting catchments)
        /// </summary>
        public string Order1_3 { get; set; }

        /// <summary>
        /// Catchment River Length
        /// </summary>
        public double StreamLength { get; set; }

        /// <summary>
        /// Catchment Zone
        /// </summary>
        public int Zone { get; set; }

        /// <summary>
        /// Catchment isolated flag (non-zero when the catchment is isolated)
        /// </summary>
        public int IsIsolated { get; set; }


        public Catchment()
        {
        }

        public Catchment(double arealand, double areawater, int skuid, int cnum, string subsub)
        {
            AreaLand = arealand;
            AreaWater = areawater;
            SkelUId = skuid;
            Catchnum = cnum;
            SubSubCode = subsub;
        }

        public int CompareTo(Catchment other)
        {
            return Catchnum.CompareTo(other.Catchnum);
        }
    }

}
