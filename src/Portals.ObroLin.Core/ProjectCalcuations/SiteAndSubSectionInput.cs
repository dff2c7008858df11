/*
 * Declares the site and sub-section inputs of a project calculation as one Section made of typed
 * Property values. Whole-number inputs such as crew sizes, crane picks, day counts and
 * per-dumpster cost use Property<int>, while rates, factors and per-SQFT amounts use
 * Property<double>. The class holds no logic of its own and only declares these inputs.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    /// <summary>
    /// Every input is a settable Property&lt;T&gt; wrapper rather than a bare number, so each one
    /// carries whatever Property adds on top of its value.
    /// </summary>
    public class SiteAndSubSectionInput : Section
    {
        public Property<double> TraditionalEstimatedCostPerSQFT { get; set; }
        public Property<int> CrewSizeForTraditionalInstall { get; set; }
        public Property<int> CranePicksPerHour { get; set; }
        public Property<int> CraneHoursPerDay { get; set; }
        public Property<int> MobilizationAndDemobilizationDaysRequired { get; set; }
        public Property<int> CrewSizeToInstallPrefabricatedPanels { get; set; }
        public Property<double> StateOnsiteLaborHourOverMH_Burdened { get; set; }
        public Property<double> StateOnsiteLaborWCRate_Traditional { get; set; }
        public Property<double> StateOnsiteLaborWCRate_Prefab { get; set; }
        /// <summary>
        /// Scaffolding cost per SQFT is kept as two separate inputs, one for each suffix, instead
        /// of a single shared rate.
        /// </summary>
        public Property<double> ScaffoldingCostPerSQFT_AZ { get; set; }
        public Property<double> ScaffoldingCostPerSQFT_CA { get; set; }
        public Property<int> ScaffoldingMobilization { get; set; }
        public Property<int> ScaffoldingDeMobilization { get; set; }
        public Property<double> TrucksRequiredPer1000SQFTofExterior { get; set; }
        public Property<int> PanelsPerTruck { get; set; }
        /// <summary>
        /// Weather delay is an int, so it only takes whole counts per month.
        /// </summary>
        public Property<int> AveWeatherDelayPerMonth { get; set; }
        public Property<double> SiteWasteFactor { get; set; }
        public Property<double> SiteWastePer1000SQFT { get; set; }
        public Property<double> CYPerDumpster { get; set; }
        public Property<int> CostPerDumpster { get; set; }
        public Property<int> MaterialCostTotalJob { get; set; }
    }
}
