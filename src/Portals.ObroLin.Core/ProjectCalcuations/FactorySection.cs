/*
 * Derives the factory outputs of a calculation from this section's inputs and Skin of the
 * calculation. The panel count feeds the working days, which feed both the weeks and the manhours,
 * and the manhours feed the labor cost. Any null along the chain makes the later results null.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class FactorySection : FactorySectionInput
    {
        public int? GetExpectedNumberOfPanels(ProjectCalculation pc) => Ceiling(Div(Skin(pc), AveragePanelSize.Value));

        public int? GetFactoryWorkingDaysRequired(ProjectCalculation pc) => Ceiling(Div(GetExpectedNumberOfPanels(pc), FactoryOutputPanelDay.Value));

        public decimal? GetFactoryWorkingWeeks(ProjectCalculation pc) => (decimal?) Div(GetFactoryWorkingDaysRequired(pc), FactoryWorkingDaysPerWeek.Value);

        /// <summary>
        /// Example: 10 days × 8 hours × a crew of 4 = 320 manhours. The result is null while
        /// FactoryCrewSize is unset.
        /// </summary>
        public int? GetAnticipatedManhoursToPrefabricateJob(ProjectCalculation pc) => GetFactoryWorkingDaysRequired(pc) * DailyWorkingHours.Value * FactoryCrewSize.Value;

        /// <summary>
        /// StateFactoryWCRate is a percent, e.g. 320 manhours × 40 an hour × (1 + 15 / 100) = 14720
        /// before Round.
        /// </summary>
        public int? GetTotalFactoryDirectLaborCost(ProjectCalculation pc) =>
            Round(GetAnticipatedManhoursToPrefabricateJob(pc) * FactoryCostPerManHour.Value * (1 + StateFactoryWCRate.Value / 100));

        public double? GetTotalWasteAtFactory(ProjectCalculation pc) => Skin(pc) / 1000 * FactoryWastePer1000SQFT.Value * FactoryWasteFactor.Value;

        public double? GetTotalDumpstersRequiredAtFactory(ProjectCalculation pc) => Div(GetTotalWasteAtFactory(pc), CYPerDumpster.Value);
    }
}
