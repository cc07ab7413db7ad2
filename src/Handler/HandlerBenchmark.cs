namespace BenchmarkBuilder.Handler
{
    using System.Collections.Generic;

    using BenchmarkBuilder.Models.AggregationModel;

    /// <summary>
    /// The handler benchmark.
    /// </summary>
    internal class HandlerBenchmark
    {
        #region Properties

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Catchments.
        /// </summary>
        public List<HandlerCatchment> Catchments { get; set; }

        /// <summary>
        /// Gets or sets SortedCatchments.
        /// </summary>
        public List<HandlerCatchment> SortedCatchments { get; set; }

        /// <summary>
        /// Gets or sets AggregationStats.
        /// </summary>
        public AggregationStatistic AggregationStats { get; set; }

        /// <summary>
        /// Gets or sets IsLandAreaExceedsTarget.
        /// </summary>
        public bool IsLandAreaExceedsTarget { get; set; }

        /// <summary>
        /// Gets or sets IsWaterAreaExceedsTarget.
        /// </summary>
        public bool IsWaterAreaExceedsTarget { get; set; }

        /// <summary>
        /// Gets or sets IsLandWaterAreaExceedsTarget.
        /// </summary>
        public bool IsLandWaterAreaExceedsTarget { get; set; }

        /// <summary>
        /// Gets or sets IsAWILandWaterExceedsThreshold.
        /// </summary>
        public bool IsAWILandWaterExceedsThreshold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUnique.
        /// </summary>
        public bool IsUnique { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsPercentUnique.
        /// </summary>
        public bool IsPercentUnique { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HandlerBenchmark"/> class.
        /// </summary>
        /// <param name="catchmnts">
        /// The catchmnts.
        /// </param>
        /// <param name="aggstats">
        /// The aggstats.
        /// </param>
        public HandlerBenchmark(List<HandlerCatchment> catchmnts, AggregationStatistic aggstats)
        {
            // The lists are stored as passed, not copied, so later changes by the caller show
            // through here.
            this.Catchments = catchmnts;
            this.AggregationStats = aggstats;

            // A new benchmark starts as unique and percent unique, and no target or threshold is
            // exceeded until a later check sets these flags.
            this.IsUnique = true;
            this.IsPercentUnique = true;
            this.IsLandAreaExceedsTarget = false;
            this.IsWaterAreaExceedsTarget = false;
            this.IsLandWaterAreaExceedsTarget = false;
            this.IsAWILandWaterExceedsThreshold = false;
        }

        #endregion
    }
}
