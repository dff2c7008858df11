namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class OwnerSection : Section
    {
        public SectionOwnership Ownership { get; set; }
        public Property<double> LandCost { get; set; }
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

        public int? GetTotalDevelopmentBudget() => Round(LandCost.Value + AEFees.Value + ImpactFees.Value + OtherDevelopmentCosts.Value + TotalConstructionBudget.Value);

        public int? GetConstructionBudgetOverGSF(ProjectCalculation pc) => Round(Div(TotalConstructionBudget.Value, pc.GCSection.TotalGSF.Value));

        public int? GetDevelopmentBudgetOverGSF(ProjectCalculation pc) => Round(Div(GetTotalDevelopmentBudget(), pc.GCSection.TotalGSF.Value));

        public int? GetRevenuePerDay(ProjectCalculation pc) => Round(AvgDailyRate.Value * OccupancyRate.Value / 100.0 * pc.GCSection.NumberOfUnitsOrKeys.Value);

        public int? GetTotalMonthlyLeaseRevenuesFor(ProjectCalculation pc) => Round(MonthlyLeaseRate.Value * pc.GCSection.NumberOfUnitsOrKeys.Value);
    }
}
