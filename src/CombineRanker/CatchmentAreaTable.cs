namespace BenchmarkBuilder.CombineRanker
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The catchment area table.
    /// </summary>
    internal class CatchmentAreaTable
    {
        #region Properties

        /// <summary>
        /// Gets the Filename.
        /// </summary>
        public string Filename { get; private set; }

        /// <summary>
        /// Gets the Records.
        /// </summary>
        public List<CatchmentArea> Records { get; private set; }

        /// <summary>
        /// Gets the RecordCount.
        /// </summary>
        public int RecordCount { get; private set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CatchmentAreaTable"/> class.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        /// <param name="tablename">
        /// The tablename.
        /// </param>
        /// <param name="arealandheader">
        /// The arealandheader.
        /// </param>
        /// <param name="areawaterheader">
        /// The areawaterheader.
        /// </param>
        /// <param name="catchnumheader">
        /// The catchnumheader.
        /// </param>
        public CatchmentAreaTable(string filename, string tablename, string arealandheader, string areawaterheader, string catchnumheader)
        {
            // Order matters: read, then sort and index, and only then publish. This way Records is
            // never seen unsorted, and RecordCount matches it.
            this.Filename = filename;

            List<CatchmentArea> catchments = this.ReadFile(filename, tablename, arealandheader, areawaterheader, catchnumheader);
            this.SortAndIndex(catchments);
            this.Records = catchments;
            this.RecordCount = this.Records.Count;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The sort and index.
        /// </summary>
        /// <param name="catchments">
        /// The catchments.
        /// </param>
        private void SortAndIndex(List<CatchmentArea> catchments)
        {
            // The sort is by catchment number. Index then gives each record its position in that
            // order, for example catchment numbers 30, 10, 20 get Index values 1, 0, 2.
            catchments.Sort();
            for (int i = 0; i < catchments.Count; i++)
            {
                // Each Index equals the record's position in Records, so it is only valid while
                // the list stays in this order.
                catchments[i].Index = i;
            }
        }

        /// <summary>
        /// The read file.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        /// <param name="pattable">
        /// The pattable.
        /// </param>
        /// <param name="arealandheader">
        /// The arealandheader.
        /// </param>
        /// <param name="areawaterheader">
        /// The areawaterheader.
        /// </param>
        /// <param name="catchnumheader">
        /// The catchnumheader.
        /// </param>
        /// <returns>
        /// The <see>
        ///         <cref>List</cref>
        ///     </see>
        ///     .
        /// </returns>
        /// <exception cref="HeaderException">
        /// </exception>
        /// <exception cref="InvalidDataException">
        /// </exception>
        private List<CatchmentArea> ReadFile(string filename, string pattable, string arealandheader, string areawaterheader, string catchnumheader)
        {
            List<CatchmentArea> catchments = new List<CatchmentArea>();
            CatchmentArea catchment = null;
            Table.TableReader t = new Table.TableReader(filename, pattable);

            // All three headers are checked before any row is read, so a wrong header name fails
            // at once, before any data is parsed.
            int alandindex = t.GetHeaderIndex(arealandheader);
            if (alandindex < 0)
            {
                throw new Exceptions.HeaderException("Area land header incorrect for Catchment Attribute data source!");
            }

            int awaterindex = t.GetHeaderIndex(areawaterheader);
            if (awaterindex < 0)
            {
                throw new Exceptions.HeaderException("Area water header incorrect for Catchment Attribute data source!");
            }

            int catchmentindex = t.GetHeaderIndex(catchnumheader);
            if (catchmentindex < 0)
            {
                throw new Exceptions.HeaderException("Catchnum header incorrect for Catchment Attribute data source!");
            }

            // Reading stops when ReadRow returns null. The first bad value in any row aborts the
            // whole read, and no partial list is returned.
            while (true)
            {
                List<string> rowdata = t.ReadRow();
                if (rowdata == null)
                {
                    break;
                }

                catchment = new CatchmentArea();

                // Values are trimmed before the check, so padded numbers are accepted.
                string val = rowdata[alandindex].Trim();
                if (Quamezo.Utilities.Numeric.IsNumeric(val))
                {
                    catchment.AreaLand = Convert.ToDouble(val);
                }
                else
                {
                    throw new Exceptions.InvalidDataException("Area land is invalid in Catchment Attribute data source.\n\n" + filename + "\nValue: " + val + "\nRow: "
                        + t.CurrentRow);
                }

                val = rowdata[awaterindex].Trim();
                if (Quamezo.Utilities.Numeric.IsNumeric(val))
                {
                    catchment.AreaWater = Convert.ToDouble(val);
                }
                else
                {
                    throw new Exceptions.InvalidDataException("Area water is invalid in Catchment Attribute data source.\n\n" + filename + "\nValue: " + val + "\nRow: "
                        + t.CurrentRow);
                }

                val = rowdata[catchmentindex].Trim();
                // The catchment number must pass the integer check, not just the numeric check,
                // because it is stored as an int and used as the sort key.
                if (Quamezo.Utilities.Numeric.IsInteger(val))
                {
                    catchment.Catchnum = Convert.ToInt32(val);
                }
                else
                {
                    throw new Exceptions.InvalidDataException("Catchnum is invalid in Catchment Attribute data source.\n\n" + filename + "\nValue: " + val + "\nRow: "
                        + t.CurrentRow);
                }

                // Duplicate catchment numbers are not rejected here and stay in the list.
                catchments.Add(catchment);
            }

            return catchments;
        }

        #endregion
    }
}
