/*
 * Derives the owner outputs: a total development budget summing five cost inputs, budgets per
 * gross square foot through the GC section's TotalGSF, and daily or monthly revenue from the unit
 * count.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class OwnerSection : OwnerSectionInput
    {
        /// <summary>
        /// AEFees and TotalConstructionBudget are nullable, so the sum stays null until both are
        /// set.
        /// </summary>
        public int? GetTotalDevelopmentBudget() => Round(LandCost.Value + AEFees.Value + ImpactFees.Value + OtherDevelopmentCosts.Value + TotalConstructionBudget.Value);

        public int? GetConstructionBudgetOverGSF(ProjectCalculation pc) => Round(Div(TotalConstructionBudget.Value, pc.GCSection.TotalGSF.Value));

        public int? GetDevelopmentBudgetOverGSF(ProjectCalculation pc) => Round(Div(GetTotalDevelopmentBudget(), pc.GCSection.TotalGSF.Value));

        /// <summary>
        /// OccupancyRate is a whole percent, e.g. 150 a night × 80 / 100.0 × 100 units = 12000 a
        /// day.
        /// </summary>
        public int? GetRevenuePerDay(ProjectCalculation pc) => Round(AvgDailyRate.Value * OccupancyRate.Value / 100.0 * pc.GCSection.NumberOfUnitsOrKeys.Value);

        public int? GetTotalMonthlyLeaseRevenuesFor(ProjectCalculation pc) => Round(MonthlyLeaseRate.Value * pc.GCSection.NumberOfUnitsOrKeys.Value);
    }
}
