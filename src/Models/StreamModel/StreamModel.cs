using System;

namespace BenchmarkBuilder.Models.StreamModel
{
    /// <summary>
    /// Pairs a catchment's list index with its order values so catchments can be sorted without
    /// moving them. Only Order1_3 is compared; Order2 and CatchIndex play no part in the ordering.
    /// </summary>
    class StreamCatchIndexOrder : IComparable<StreamCatchIndexOrder>
    {
        /// <summary>
        /// Index of catchment in Catchment list
        /// </summary>
        public int CatchIndex { get; set; }

        /// <summary>
        /// Catchment Order 2 (used for sorting catchments)
        /// </summary>
        public int Order2 { get; set; }

        /// <summary>
        /// Catchment Order 1 + Order 3 (used for sorting catchments)
        /// </summary>
        public string Order1_3 { get; set; }


        public StreamCatchIndexOrder()
        {
        }

        public StreamCatchIndexOrder(int catchidx, int ord2, string ord13)
        {
            CatchIndex = catchidx;
            Order2 = ord2;
            Order1_3 = ord13;
        }

        public int CompareTo(StreamCatchIndexOrder other)
        {
            // Culture-sensitive string comparison, unlike CatchmentIndexOrder which compares
            // ordinally, so the two can sort the same keys differently. Throws if this Order1_3 is
            // null.
            return Order1_3.CompareTo(other.Order1_3);
        }
    }

    /// <summary>
    /// Streams sort by UId alone; Basin and the order fields do not affect the ordering.
    /// </summary>
    class Stream : IComparable<Stream>
    {
        /// <summary>
        /// Stream unique ID
        /// </summary>
        public int UId { get; set; }

        /// <summary>
        /// Stream Basin ID
        /// </summary>
        public int Basin { get; set; }

        /// <summary>
        /// Stream Order 1
        /// </summary>
        public string Order1 { get; set; }

        /// <summary>
        /// Stream Order 2
        /// </summary>
        public int Order2 { get; set; }

        /// <summary>
        /// Stream Order 3
        /// </summary>
        public string Order3 { get; set; }


        public Stream()
        {
        }

        public Stream(int id, int bas, string ord1, int ord2, string ord3)
        {
            UId = id;
            Basin = bas;
            Order1 = ord1;
            Order2 = ord2;
            Order3 = ord3;
        }

        public int CompareTo(Stream other)
        {
            return UId.CompareTo(other.UId);
        }
    }
}
