/*
 * Builds the response view of a calculation's other section, which mixes stored transport, commute
 * and CO2 inputs with crew-size, schedule and emission figures worked out on demand.
 * FromProjectCalculator copies all twelve Property inputs from pc.OtherSection and calls the
 * section's eight Get methods, passing each the full calculation pc. Unlike the factory, GC and
 * owner DTOs, this one exposes no Ownership value. The derived fields are filled once at mapping
 * time, so they go stale if inputs on the DTO are edited later.
 */
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.API.ProjectCalculations
{
    public class OtherSectionDto
    {
        public Property<int> TotalTrucksRequiredDropshipMaterailsTraditional { get; set; }
        public Property<int> TotalTrucksRequiredForPanelInstall { get; set; }
        public Property<double> WeightAveragePanel { get; set; }
        public Property<int> FactoryToSite { get; set; }
        public Property<int> CO2GramsPerTonMile { get; set; }
        public Property<int> MetricTonnesOfCO2Emissions_FactoryToJobSite { get; set; }
        public Property<int> SiteWorkerCommute { get; set; }
        public Property<int> GramsCO2PerMileSource1 { get; set; }
        public Property<int> MetricTonnesOfCO2Emissions_Traditional { get; set; }
        public Property<int> MetricTonnesOfCO2EmissionsWorker_toPanelized_toFactory { get; set; }
        public Property<int> TraditionalCO2Emissions { get; set; }
        public Property<int> MilesFromFactoryToJobsite { get; set; }

        /// <summary>
        /// Nullable fields filled from the section's Get methods; the mapper assigns each result
        /// directly, with no defaulting of missing values.
        /// </summary>
        public int? GetCrewSizeTraditional { get; set; }
        public int? GetTotalWorkingDays { get; set; }
        public int? GetCrewSizeForPrefabricated_Install { get; set; }
        /// <summary>
        /// GetPanelizedScheduleDuration and GetMetricTonnesOfCO2Emissions_Panelized are the only
        /// double results; the other six computed values are int?.
        /// </summary>
        public double? GetPanelizedScheduleDuration { get; set; }
        public double? GetMetricTonnesOfCO2Emissions_Panelized { get; set; }
        public int? GetFactoryCrewSize { get; set; }
        public int? GetFactoryWorkingDaysForJob { get; set; }
        public int? GetPanleizedCO2Emissions { get; set; }

        /// <summary>
        /// Fails with NullReferenceException when pc or pc.OtherSection is null, since pc is
        /// dereferenced immediately and s at the first initializer entry. Every Get call receives
        /// pc, not s, so each one is handed the whole calculation rather than this section alone.
        /// </summary>
        public static OtherSectionDto FromProjectCalculator(ProjectCalculation pc)
        {
            var s = pc.OtherSection;

            return new OtherSectionDto
            {
                MetricTonnesOfCO2Emissions_FactoryToJobSite = s.MetricTonnesOfCO2Emissions_FactoryToJobSite,
                CO2GramsPerTonMile = s.CO2GramsPerTonMile,
                FactoryToSite = s.FactoryToSite,

                GetCrewSizeForPrefabricated_Install = s.GetCrewSizeForPrefabricated_Install(pc),
                GetCrewSizeTraditional = s.GetCrewSizeTraditional(pc),
                GetFactoryCrewSize = s.GetFactoryCrewSize(pc),
                GetFactoryWorkingDaysForJob = s.GetFactoryWorkingDaysForJob(pc),
                GetMetricTonnesOfCO2Emissions_Panelized = s.GetMetricTonnesOfCO2Emissions_Panelized(pc),
                GetPanelizedScheduleDuration = s.GetPanelizedScheduleDuration(pc),
                GetPanleizedCO2Emissions = s.GetPanleizedCO2Emissions(pc),
                GetTotalWorkingDays = s.GetTotalWorkingDays(pc),
                GramsCO2PerMileSource1 = s.GramsCO2PerMileSource1,
                MetricTonnesOfCO2EmissionsWorker_toPanelized_toFactory = s.MetricTonnesOfCO2EmissionsWorker_toPanelized_toFactory,
                MetricTonnesOfCO2Emissions_Traditional = s.MetricTonnesOfCO2Emissions_Traditional,
                SiteWorkerCommute = s.SiteWorkerCommute,
                TotalTrucksRequiredDropshipMaterailsTraditional = s.TotalTrucksRequiredDropshipMaterailsTraditional,
                TotalTrucksRequiredForPanelInstall = s.TotalTrucksRequiredForPanelInstall,
                TraditionalCO2Emissions = s.TraditionalCO2Emissions,
                WeightAveragePanel = s.WeightAveragePanel,
                MilesFromFactoryToJobsite = s.MilesFromFactoryToJobsite
            };
        }
    }
}
