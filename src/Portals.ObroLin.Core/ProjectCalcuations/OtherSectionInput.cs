/*
 * The editable trucking and emissions inputs, each a Property with the actor that last set it.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class OtherSectionInput : Section
    {
        public Property<int> TotalTrucksRequiredDropshipMaterailsTraditional { get; set; }
        public Property<int> TotalTrucksRequiredForPanelInstall { get; set; }
        /// <summary>
        /// OtherSection's panelized CO2 estimate reads WeightAveragePanel,
        /// MilesFromFactoryToJobsite, CO2GramsPerTonMile, SiteWorkerCommute and
        /// GramsCO2PerMileSource1. It uses none of the other inputs here.
        /// </summary>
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
    }
}
