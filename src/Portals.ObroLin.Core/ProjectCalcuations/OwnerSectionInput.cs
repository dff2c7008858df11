/*
 * The editable owner inputs of a calculation: land, fees, budgets, revenue type and rates, and
 * financing terms, each a Property with the actor that last set it.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class OwnerSectionInput : Section
    {
        public SectionOwnership Ownership { get; set; }
        public Property<double> LandCost { get; set; }
        /// <summary>
        /// Nullable, like TotalConstructionBudget below; both take part in the development budget
        /// sum.
        /// </summary>
        public Property<double?> AEFees { get; set; }
        public Property<double> ImpactFees { get; set; }
        public Property<int> OtherDevelopmentCosts { get; set; }
        public Property<int?> TotalConstructionBudget { get; set; }
        public Property<int?> ExteriorSkinBudget { get; set; }
        public Property<string> RevenueType { get; set; }
        public Property<int> AvgDailyRate { get; set; }
        public Property<int> OccupancyRate { get; set; }
        public Property<double> MonthlyLeaseRate { get; set; }
        public Property<int> LoanToValue { get; set; }
        public Property<double> AnnualCostOfEquity { get; set; }
        public Property<double> AnnualCostOfDebt { get; set; }
    }
}
