/*
 * The three totals of a project calculation. They are set once in the constructor, are read-only
 * outside the class, and any of them may be null.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class CalculationResult
    {
        public CalculationResult(double? totalAnticipatedTimeSavings, decimal? totalCostSaving, decimal? totalAcceleratedRevenue)
        {
            TotalAnticipatedTimeSavings = totalAnticipatedTimeSavings;
            TotalCostSaving = totalCostSaving;
            TotalAcceleratedRevenue = totalAcceleratedRevenue;
        }

        public double? TotalAnticipatedTimeSavings { get; private set; }
        public decimal? TotalCostSaving { get; private set; }
        public decimal? TotalAcceleratedRevenue { get; private set; }
    }
}
