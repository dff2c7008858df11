/*
 * Flattens the site-and-subsection part of a project calculation into one plain object.
 * FromProjectCalculator reads ProjectCalculation.SiteAndSubSection once and assigns its stored
 * inputs across as Property<T> members. It fills each Get-prefixed member by calling the matching
 * calculation on the section, and all but one of those calls receive the whole ProjectCalculation.
 * The result is a snapshot taken when the method runs, and later changes to the calculation do not
 * update an existing instance.
 */
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.API.ProjectCalculations 
{
    public class SiteAndSubSectionDto
    {
        /// <summary>
        /// Input members are each assigned straight from the section member of the same name and
        /// keep their Property&lt;T&gt; wrapper. Nothing inside the wrapper is examined here.
        /// </summary>
        public Property<double> TraditionalEstimatedCostPerSQFT { get; set; }
        public Property<int> CrewSizeForTraditionalInstall { get; set; }
        public Property<int> CranePicksPerHour { get; set; }
        public Property<int> CraneHoursPerDay { get; set; }
        public Property<int> MobilizationAndDemobilizationDaysRequired { get; set; }
        public Property<int> CrewSizeToInstallPrefabricatedPanels { get; set; }
        public Property<double> StateOnsiteLaborHourOverMH_Burdened { get; set; }
        /// <summary>
        /// Unlike its neighbours, this is a plain nullable double. The mapper reads it from the
        /// section as a member rather than calling it with the calculation, so in how it is filled
        /// it behaves like an input, despite its Get prefix.
        /// </summary>
        public double? GetStateOnsiteLaborHourOverMH_Base { get; set; }
        public Property<double> StateOnsiteLaborWCRate_Traditional { get; set; }
        public Property<double> StateOnsiteLaborWCRate_Prefab { get; set; }
        public Property<double> ScaffoldingCostPerSQFT_AZ { get; set; }
        public Property<double> ScaffoldingCostPerSQFT_CA { get; set; }
        public Property<int> ScaffoldingMobilization { get; set; }
        public Property<int> ScaffoldingDeMobilization { get; set; }
        public Property<double> TrucksRequiredPer1000SQFTofExterior { get; set; }
        public Property<int> PanelsPerTruck { get; set; }
        public Property<int> AveWeatherDelayPerMonth { get; set; }
        public Property<double> SiteWasteFactor { get; set; }
        public Property<double> SiteWastePer1000SQFT { get; set; }
        public Property<double> CYPerDumpster { get; set; }
        public Property<int> CostPerDumpster { get; set; }
        public Property<int> MaterialCostTotalJob { get; set; }
        /// <summary>
        /// Each computed member holds the return value of the section method of the same name,
        /// evaluated once during mapping. The nullable types let a calculation report no value. The
        /// section method's result must convert implicitly to the type declared here, so changing
        /// one type means changing the other.
        /// </summary>
        public int? GetManhoursTraditionalInstall { get; set; }
        public int? GetFieldInstallAverage { get; set; }
        public double? GetTotalFieldInstallWeeks { get; set; }
        public int? GetManhoursToInstallPrefabricatedJob { get; set; }
        public int? GetTotalReductionOfOnsiteHours { get; set; }
        public double? GetTraditionalOnsiteLaborCost { get; set; }
        public double? GetPanelInstallLaborCost { get; set; }
        public double? GetSiteLaborSavingsDuetoPrefabrication { get; set; }
        public double? GetTotalScaffoldingCostEstimate { get; set; }
        public double? GetTotalTrucksProject { get; set; }
        public int? GetTrucksPerJob { get; set; }
        public int? GetTotalWorkingDays { get; set; }
        public int? GetExpectedWeatherDelays_TraditionalMethod { get; set; }
        /// <summary>
        /// Revenue figures are decimal, while the other computed costs and quantities are double or
        /// int.
        /// </summary>
        public decimal? GetExpectedRevenueLossFromWeatherDelay_Traditional { get; set; }
        public int? GetExpectedWeatherDelays_Prefabricated { get; set; }
        public int? GetWeatherDelaysAvoided { get; set; }
        public decimal? GetExpectedRevenueLossFromWeatherDelay_Prefab { get; set; }
        public decimal? GetAdditionalRevenueGainedFromPrefabrication { get; set; }
        /// <summary>
        /// This is the only computed member that is not nullable, so the section method must return
        /// something that converts to double without null.
        /// </summary>
        public double GetTotalWasteAtSite { get; set; }
        public double? GetTotalDumpstersRequiredAtSite { get; set; }
        
        /// <summary>
        /// Throws NullReferenceException if pc is null, or at the first member read if
        /// pc.SiteAndSubSection is null. The initializer runs its assignments in the order written,
        /// so the section methods are called in that order. That matters only if one of them
        /// changes state.
        /// </summary>
        public static SiteAndSubSectionDto FromProjectCalculator(ProjectCalculation pc)
        {
            // The section is read once into a local, so every member below comes from this same
            // section instance.
            var section = pc.SiteAndSubSection;
            
            // GetFieldInstallAverage is the one computed member called without pc, so it is given
            // nothing from the calculation beyond the section itself.
            return new SiteAndSubSectionDto
            {
               AveWeatherDelayPerMonth = section.AveWeatherDelayPerMonth,
                CostPerDumpster = section.CostPerDumpster,
                CraneHoursPerDay = section.CraneHoursPerDay,
                CranePicksPerHour = section.CranePicksPerHour,
                CrewSizeForTraditionalInstall = section.CrewSizeForTraditionalInstall,
                CrewSizeToInstallPrefabricatedPanels = section.CrewSizeToInstallPrefabricatedPanels,
                CYPerDumpster = section.CYPerDumpster,
                GetAdditionalRevenueGainedFromPrefabrication = section.GetAdditionalRevenueGainedFromPrefabrication(pc),
                GetExpectedRevenueLossFromWeatherDelay_Prefab = section.GetExpectedRevenueLossFromWeatherDelay_Prefab(pc),
                GetExpectedRevenueLossFromWeatherDelay_Traditional = section.GetExpectedRevenueLossFromWeatherDelay_Traditional(pc),
                GetExpectedWeatherDelays_Prefabricated = section.GetExpectedWeatherDelays_Prefabricated(pc),
                GetExpectedWeatherDelays_TraditionalMethod = section.GetExpectedWeatherDelays_TraditionalMethod(pc), 
                GetFieldInstallAverage = section.GetFieldInstallAverage(),
                GetManhoursToInstallPrefabricatedJob = section.GetManhoursToInstallPrefabricatedJob(pc),
                GetManhoursTraditionalInstall = section.GetManhoursTraditionalInstall(pc),
                GetPanelInstallLaborCost = section.GetPanelInstallLaborCost(pc),
                GetSiteLaborSavingsDuetoPrefabrication = section.GetSiteLaborSavingsDuetoPrefabrication(pc),
                GetTotalDumpstersRequiredAtSite = section.GetTotalDumpstersRequiredAtSite(pc),
                GetTotalFieldInstallWeeks = section.GetTotalFieldInstallWeeks(pc),
                GetTotalReductionOfOnsiteHours = section.GetTotalReductionOfOnsiteHours(pc),
                GetTotalScaffoldingCostEstimate = section.GetTotalScaffoldingCostEstimate(pc),
                GetTotalTrucksProject = section.GetTotalTrucksProject(pc),
                GetTotalWasteAtSite = section.GetTotalWasteAtSite(pc),
                GetTotalWorkingDays = section.GetTotalWorkingDays(pc),
                GetTraditionalOnsiteLaborCost = section.GetTraditionalOnsiteLaborCost(pc), 
                GetTrucksPerJob = section.GetTrucksPerJob(pc), 
                GetWeatherDelaysAvoided = section.GetWeatherDelaysAvoided(pc),
                MaterialCostTotalJob = section.MaterialCostTotalJob,
                MobilizationAndDemobilizationDaysRequired = section.MobilizationAndDemobilizationDaysRequired,
                PanelsPerTruck = section.PanelsPerTruck,
                ScaffoldingCostPerSQFT_AZ = section.ScaffoldingCostPerSQFT_AZ,
                ScaffoldingCostPerSQFT_CA = section.ScaffoldingCostPerSQFT_CA, 
                ScaffoldingDeMobilization = section.ScaffoldingDeMobilization,
                ScaffoldingMobilization = section.ScaffoldingMobilization,
                SiteWasteFactor = section.SiteWasteFactor,
                SiteWastePer1000SQFT = section.SiteWastePer1000SQFT,
                GetStateOnsiteLaborHourOverMH_Base = section.GetStateOnsiteLaborHourOverMH_Base,
                StateOnsiteLaborHourOverMH_Burdened = section.StateOnsiteLaborHourOverMH_Burdened,
                StateOnsiteLaborWCRate_Prefab = section.StateOnsiteLaborWCRate_Prefab,
                StateOnsiteLaborWCRate_Traditional = section.StateOnsiteLaborWCRate_Traditional,
                TraditionalEstimatedCostPerSQFT = section.TraditionalEstimatedCostPerSQFT,
                TrucksRequiredPer1000SQFTofExterior = section.TrucksRequiredPer1000SQFTofExterior
            };
        }
    }
}
