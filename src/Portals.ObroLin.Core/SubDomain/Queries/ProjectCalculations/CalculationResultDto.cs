/*
 * Computes the savings and revenue figures for one project calculation in its constructor and
 * exposes them as read-only nullable values. Cost totals add five parts and revenue totals add
 * two. Both totals are scaled by the percentage argument.
 */
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.Core.SubDomain.Queries.ProjectCalculations
{
    /// <summary>
    /// The totals of a calculation, with the parts they sum; savings and revenue are taken at the given percentage.
    /// </summary>
    public class CalculationResultDto
    {
        public CalculationResultDto(ProjectCalculation pc, decimal percentage)
        {
            var gc = pc.GCSection;
            var site = pc.SiteAndSubSection;
            // Weeks saved equal the skin install duration minus the total field install weeks, and
            // go negative when field work takes longer.
            TotalAnticipatedTimeSavings = gc.ExteriorSkinInstallDurationInWeeks.Value - site.GetTotalFieldInstallWeeks(pc);
            var weeksSaved = (decimal?) TotalAnticipatedTimeSavings;

            SiteLaborSavings = (decimal?) site.GetSiteLaborSavingsDuetoPrefabrication(pc);
            ScaffoldingCost = (decimal?) site.GetTotalScaffoldingCostEstimate(pc);
            BidsCostReduction = (decimal?) gc.GetTotalCostReductionByReducingBids();
            RFICost = gc.GetTotalRFICost();
            GCBudgetSavings = gc.GetWeeklyGCBudget() * weeksSaved;
            // Lifted nullable arithmetic applies, so one null part makes the total null. For parts
            // summing 1,000 and a percentage of 25, the total is 250.
            TotalCostSaving = (SiteLaborSavings + ScaffoldingCost + BidsCostReduction + RFICost + GCBudgetSavings) * percentage / 100;

            // Revenue per day times seven gives a weekly figure, which is then multiplied by the
            // weeks saved.
            RevenueFromTimeSaved = pc.OwnerSection.GetRevenuePerDay(pc) * 7 * weeksSaved;
            WeatherRevenueGained = site.GetAdditionalRevenueGainedFromPrefabrication(pc);
            TotalAcceleratedRevenue = (RevenueFromTimeSaved + WeatherRevenueGained) * percentage / 100;
        }

        public double? TotalAnticipatedTimeSavings { get; }
        public decimal? TotalCostSaving { get; }
        public decimal? TotalAcceleratedRevenue { get; }
        public decimal? SiteLaborSavings { get; }
        public decimal? ScaffoldingCost { get; }
        public decimal? BidsCostReduction { get; }
        public decimal? RFICost { get; }
        public decimal? GCBudgetSavings { get; }
        public decimal? RevenueFromTimeSaved { get; }
        public decimal? WeatherRevenueGained { get; }
    }
}
