/*
 * Gives the remaining outputs of a calculation. Most are passed through from the site and factory
 * sections rather than kept as inputs here. It also estimates panelized CO2 in metric tonnes and
 * rounds that estimate.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class OtherSection : OtherSectionInput
    {
        public int? GetCrewSizeTraditional(ProjectCalculation pc) => pc.SiteAndSubSection.CrewSizeForTraditionalInstall.Value;

        public int? GetCrewSizeForPrefabricated_Install(ProjectCalculation pc) => pc.SiteAndSubSection.CrewSizeToInstallPrefabricatedPanels.Value;

        public int? GetTotalWorkingDays(ProjectCalculation pc) => pc.SiteAndSubSection.GetTotalWorkingDays(pc);

        public int? GetFactoryCrewSize(ProjectCalculation pc) => pc.FactorySection.FactoryCrewSize.Value;

        public int? GetFactoryWorkingDaysForJob(ProjectCalculation pc) => pc.FactorySection.GetFactoryWorkingDaysRequired(pc);

        /// <summary>
        /// Field install weeks times working days per week, e.g. 3.5 weeks × 5 days = 17.5.
        /// </summary>
        public double? GetPanelizedScheduleDuration(ProjectCalculation pc) => pc.SiteAndSubSection.GetTotalFieldInstallWeeks(pc) * pc.GCSection.WorkingDaysOfWeek.Value;

        /// <summary>
        /// Trucking the panels (tons * miles * grams per ton-mile) plus the prefab crew's commute, in metric tonnes.
        /// </summary>
        public double? GetMetricTonnesOfCO2Emissions_Panelized(ProjectCalculation pc) =>
            WeightAveragePanel.Value * pc.SiteAndSubSection.GetTrucksPerJob(pc) * MilesFromFactoryToJobsite.Value * pc.SiteAndSubSection.PanelsPerTruck.Value * CO2GramsPerTonMile.Value / 1e6 +
            GetCrewSizeForPrefabricated_Install(pc) * GetPanelizedScheduleDuration(pc) * SiteWorkerCommute.Value * GramsCO2PerMileSource1.Value / 1e6;

        /// <summary>
        /// Example of the commute term: crew 6 × 17.5 days × 40 miles × 400 g / 1e6 = 1.68 tonnes.
        /// A null input in either term makes the sum, and this result, null.
        /// </summary>
        public int? GetPanleizedCO2Emissions(ProjectCalculation pc) => Round(GetMetricTonnesOfCO2Emissions_Panelized(pc));
    }
}
