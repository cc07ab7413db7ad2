using System.Collections.Generic;
using BenchmarkBuilder.Models.CatchmentModel;

namespace BenchmarkBuilder.Models.AggregationModel
{
    /// <summary>
    /// A group of catchments together with the distinct sub-sub codes they cover.
    /// </summary>
    class Aggregation
    {
        /// <summary>
        /// Catchments in this group of aggregated catchments
        /// </summary>
        public List<CatchmentIndex> Catchments { get; set; }

        /// <summary>
        /// Contains each subsubcode that this group contains
        /// </summary>
        public List<string> UniqueSubSubCodes { get; set; }


        public Aggregation()
        {
            Catchments = new List<CatchmentIndex>();
            UniqueSubSubCodes = new List<string>();
        }

        /// <summary>
        /// Catchments may be added more than once, but each sub-sub code is recorded only once;
        /// List.Contains makes each add linear in the number of codes.
        /// </summary>
        public void AddCatchment(CatchmentIndex catchmentIndex, string subsubcode)
        {
            Catchments.Add(catchmentIndex);
            if (!UniqueSubSubCodes.Contains(subsubcode))
            {
                UniqueSubSubCodes.Add(subsubcode);
            }
        }

        public bool ContainsSubSubCode(string code)
        {
            return UniqueSubSubCodes.Contains(code);
        }

    }

    /// <summary>
    /// Running totals for a reserve as catchments are added. The percent fields are fractions of
    /// AreaTarget, not multiplied by 100, so a zero AreaTarget gives infinity or NaN.
    /// </summary>
    class AggregationStatistic
    {
        /// <summary>
        /// Cumulative area of land + water selected
        /// </summary>
        public double CumulativeArea_LandWater { get; set; }

        /// <summary>
        /// Same as CumulativeArea_LandWater reported as a percentage of the Area Target 
        /// </summary>
        public double CumulativeAreaPercentTarget_LandWater { get; set; }

        /// <summary>
        /// Weighted mean intactness of land + water selected
        /// </summary>
        public double AreaWeightedMeanIntactness_LandWater { get; set; }

        /// <summary>
        /// Cumulative area of land selected
        /// </summary>
        public double CumulativeArea_Land { get; set; }

        /// <summary>
        /// Same as CumulativeArea_Land reported as a percentage of the Area Target
        /// </summary>
        public double CumulativeAreaPercentTarget_Land { get; set; }

        /// <summary>
        /// Weighted mean intactness of land selected
        /// </summary>
        public double AreaWeightedMeanIntactness_Land { get; set; }

        /// <summary>
        /// Cumulative area of water selected
        /// </summary>
        public double CumulativeArea_Water { get; set; }

        /// <summary>
        /// Same as CumulativeArea_Water reported as a percentage of the Area Target 
        /// </summary>
        public double CumulativeAreaPercentTarget_Water { get; set; }

        /// <summary>
        /// Weighted mean intactness of water selected
        /// </summary>
        public double AreaWeightedMeanIntactness_Water { get; set; }

        /// <summary>
        /// User defined target area
        /// </summary>
        public double AreaTarget { get; set; }

        /// <summary>
        /// Cumulative area of the selected target type as a proportion of the Area Target
        /// </summary>
        public double AreaTargetProportion { get; set; }

        /// <summary>
        /// Cumulative length of streams for catchments selected 
        /// </summary>
        public double CumulativeStreamLength { get; set; }

        public AggregationStatistic(double areaTarget)
        {
            AreaTarget = areaTarget;
        }


        /// <summary>
        /// Add a catchment to the statistics
        /// </summary>
        public bool AddCatchment(Catchment catchment, AreaTargetType areaTargetType)
        {
            // Land and Water -------------------------------------------
            double CatchArea_LandWater = (catchment.AreaLand + catchment.AreaWater);

            CumulativeArea_LandWater += CatchArea_LandWater;

            // Area land and water as a percentage of target
            CumulativeAreaPercentTarget_LandWater = CumulativeArea_LandWater / AreaTarget;

            // Called after the total has been increased, since the helper removes this catchment's
            // area from the total to get the previous weight.
            AreaWeightedMeanIntactness_LandWater = AreaWeightedIntactness(AreaWeightedMeanIntactness_LandWater, CumulativeArea_LandWater, catchment.Intactness, CatchArea_LandWater);



            // Land -----------------------------------------------------
            CumulativeArea_Land += catchment.AreaLand;

            // Land figures change only when the catchment has land area, so a zero-area catchment
            // cannot make the weighted mean divide 0 by 0 while the total is still zero.
            if (catchment.AreaLand > 0)
            {
                // Area land as a percentage of target
                CumulativeAreaPercentTarget_Land = CumulativeArea_Land / AreaTarget;

                AreaWeightedMeanIntactness_Land = AreaWeightedIntactness(AreaWeightedMeanIntactness_Land, CumulativeArea_Land, catchment.Intactness, catchment.AreaLand);
            }


            // Water ----------------------------------------------------
            CumulativeArea_Water += catchment.AreaWater;

            if (catchment.AreaWater > 0)
            {
                // Area water as a percentage of target
                CumulativeAreaPercentTarget_Water = CumulativeArea_Water / AreaTarget;

                AreaWeightedMeanIntactness_Water = AreaWeightedIntactness(AreaWeightedMeanIntactness_Water, CumulativeArea_Water, catchment.Intactness, catchment.AreaWater);
            }


            // AreaTarget --------------------------------------------------
            // Proportion of Area Target metrics
            if (areaTargetType == AreaTargetType.Land)
            {
                AreaTargetProportion = CumulativeArea_Land / AreaTarget;

                // Strictly greater, so reaching the target exactly still returns true.
                if (CumulativeArea_Land > AreaTarget)
                    return false;

            }
            else if (areaTargetType == AreaTargetType.Water)
            {
                AreaTargetProportion = CumulativeArea_Water / AreaTarget;

                if (CumulativeArea_Water > AreaTarget)
                    return false;
            }
            else
            {
                AreaTargetProportion = CumulativeArea_LandWater / AreaTarget;

                if (CumulativeArea_LandWater > AreaTarget)
                    return false;
            }


            // CumulativeStreamLength -------------------------------------
            CumulativeStreamLength += catchment.StreamLength;

            return true;
        }


        /// <summary>
        /// Updates a running area-weighted mean in one step. Example: old mean 0.8 over 100, new
        /// catchment of 50 at 0.5, cumulative 150: (0.8*100 + 50*0.5)/150 = 0.7. Returns NaN when
        /// cumulativeArea is 0.
        /// </summary>
        private double AreaWeightedIntactness(double oldAWI, double cumulativeArea, double catchIntactness, double catchArea)
        {
            return (((oldAWI * (cumulativeArea - catchArea)) + (catchArea * catchIntactness)) / cumulativeArea);
        }
    }
}
