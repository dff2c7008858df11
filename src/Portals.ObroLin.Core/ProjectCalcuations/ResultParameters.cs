/*
 * Input for UpdateResultParameters: which parties see results, and the realization percentage,
 * copied as given.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class ResultParameters
    {
        public bool ReleaseResultsToOwner { get; set; }
        public bool ReleaseResultsToGC { get; set; }
        public bool ReleaseResultsToFactory { get; set; }
        public decimal RealizationPercentage { get; set; }
    }
}
