/*
 * Compares traditional and prefabricated installs on site: working days, manhours, labor costs,
 * scaffolding, trucks, weather delays and the revenue those delays cost, and site waste. It reads
 * the GC, factory and owner sections of the calculation passed in, so they must be set. Nullable
 * inputs propagate, so most results are null until their inputs are filled.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class SiteAndSubSection : SiteAndSubSectionInput
    {
        /// <summary>
        /// A property, not a method, despite its Get name. It is the burdened hourly rate put
        /// through Div with 1 + WC rate / 100, and the labor costs below multiply it back by 1 +
        /// their own WC rate.
        /// </summary>
        public double? GetStateOnsiteLaborHourOverMH_Base => Div(StateOnsiteLaborHourOverMH_Burdened.Value, 1 + StateOnsiteLaborWCRate_Traditional.Value / 100);

        /// <summary>
        /// Panels placed per day, e.g. 4 picks an hour × 8 crane hours = 32.
        /// </summary>
        public int? GetFieldInstallAverage() => CranePicksPerHour.Value * CraneHoursPerDay.Value;

        /// <summary>
        /// Traditional install days, e.g. 26 weeks × 5 days = 130.
        /// </summary>
        public int? GetTotalWorkingDays(ProjectCalculation pc) => pc.GCSection.ExteriorSkinInstallDurationInWeeks.Value * pc.GCSection.WorkingDaysOfWeek.Value;

        /// <summary>
        /// Prefab days: panels put through Div with the daily picks, plus the mobilization and
        /// demobilization days. Both the field weeks and the prefab manhours use this value.
        /// </summary>
        private double? GetPrefabWorkingDays(ProjectCalculation pc) =>
            Div(pc.FactorySection.GetExpectedNumberOfPanels(pc), GetFieldInstallAverage()) + MobilizationAndDemobilizationDaysRequired.Value;

        public double? GetTotalFieldInstallWeeks(ProjectCalculation pc) => Div(GetPrefabWorkingDays(pc), pc.GCSection.WorkingDaysOfWeek.Value);

        /// <summary>
        /// Example: 130 days × 8 hours × a crew of 6 = 6240 manhours.
        /// </summary>
        public int? GetManhoursTraditionalInstall(ProjectCalculation pc) =>
            GetTotalWorkingDays(pc) * pc.GCSection.DailyWorkingHours.Value * CrewSizeForTraditionalInstall.Value;

        /// <summary>
        /// Rounded because the prefab day count can be fractional.
        /// </summary>
        public int? GetManhoursToInstallPrefabricatedJob(ProjectCalculation pc) =>
            Round(GetPrefabWorkingDays(pc) * pc.GCSection.DailyWorkingHours.Value * CrewSizeToInstallPrefabricatedPanels.Value);

        /// <summary>
        /// Positive when prefab needs fewer onsite hours; null if either side is null.
        /// </summary>
        public int? GetTotalReductionOfOnsiteHours(ProjectCalculation pc) => GetManhoursTraditionalInstall(pc) - GetManhoursToInstallPrefabricatedJob(pc);

        public double? GetTraditionalOnsiteLaborCost(ProjectCalculation pc) =>
            GetManhoursTraditionalInstall(pc) * GetStateOnsiteLaborHourOverMH_Base * (1 + StateOnsiteLaborWCRate_Traditional.Value / 100);

        /// <summary>
        /// Uses the same base rate as the traditional cost but the prefab WC rate, so the savings
        /// below reflect both the hour and the rate differences.
        /// </summary>
        public double? GetPanelInstallLaborCost(ProjectCalculation pc) =>
            GetManhoursToInstallPrefabricatedJob(pc) * GetStateOnsiteLaborHourOverMH_Base * (1 + StateOnsiteLaborWCRate_Prefab.Value / 100);

        public double? GetSiteLaborSavingsDuetoPrefabrication(ProjectCalculation pc) => GetTraditionalOnsiteLaborCost(pc) - GetPanelInstallLaborCost(pc);

        public double? GetTotalScaffoldingCostEstimate(ProjectCalculation pc)
        {
            // Only AZ and CA have rates. Any other state gives a null rate, which makes the whole
            // estimate null, mobilization and demobilization included.
            var costPerSqft = pc.GCSection.ProjectState.Value switch {"AZ" => ScaffoldingCostPerSQFT_AZ.Value, "CA" => ScaffoldingCostPerSQFT_CA.Value, _ => (double?) null};
            return Skin(pc) * costPerSqft + ScaffoldingMobilization.Value + ScaffoldingDeMobilization.Value;
        }

        /// <summary>
        /// Example: 50000 / 1000 × 2 trucks = 100.
        /// </summary>
        public double? GetTotalTrucksProject(ProjectCalculation pc) => Skin(pc) / 1000 * TrucksRequiredPer1000SQFTofExterior.Value;

        /// <summary>
        /// Derived from the panel count and rounded up with Ceiling, unlike the area-based total
        /// above.
        /// </summary>
        public int? GetTrucksPerJob(ProjectCalculation pc) => Ceiling(Div(pc.FactorySection.GetExpectedNumberOfPanels(pc), PanelsPerTruck.Value));

        /// <summary>
        /// Example: 2 delays a month over 6 install months = 12.
        /// </summary>
        public int? GetExpectedWeatherDelays_TraditionalMethod(ProjectCalculation pc) =>
            Round(AveWeatherDelayPerMonth.Value * (double?) pc.GCSection.GetExteriorSkinInstallDurationInMonths());

        /// <summary>
        /// Weeks become months with × 12 / 52, e.g. 2 × 5.2 weeks × 12 / 52 = 2.4 before Round.
        /// </summary>
        public int? GetExpectedWeatherDelays_Prefabricated(ProjectCalculation pc) => Round(AveWeatherDelayPerMonth.Value * GetTotalFieldInstallWeeks(pc) * 12 / 52);

        public int? GetWeatherDelaysAvoided(ProjectCalculation pc) => GetExpectedWeatherDelays_TraditionalMethod(pc) - GetExpectedWeatherDelays_Prefabricated(pc);

        /// <summary>
        /// The traditional and prefab losses differ only in the delay count they multiply by the
        /// owner's daily revenue.
        /// </summary>
        public decimal? GetExpectedRevenueLossFromWeatherDelay_Traditional(ProjectCalculation pc) =>
            GetExpectedWeatherDelays_TraditionalMethod(pc) * (decimal?) pc.OwnerSection.GetRevenuePerDay(pc);

        public decimal? GetExpectedRevenueLossFromWeatherDelay_Prefab(ProjectCalculation pc) =>
            GetExpectedWeatherDelays_Prefabricated(pc) * (decimal?) pc.OwnerSection.GetRevenuePerDay(pc);

        /// <summary>
        /// With 12 and 2 delays at 12000 a day, the gain is 144000 − 24000 = 120000.
        /// </summary>
        public decimal? GetAdditionalRevenueGainedFromPrefabrication(ProjectCalculation pc) =>
            GetExpectedRevenueLossFromWeatherDelay_Traditional(pc) - GetExpectedRevenueLossFromWeatherDelay_Prefab(pc);

        /// <summary>
        /// The ?? applies to the whole product, so any unset input gives 0 waste rather than null.
        /// </summary>
        public double GetTotalWasteAtSite(ProjectCalculation pc) => Skin(pc) / 1000 * SiteWastePer1000SQFT.Value * SiteWasteFactor.Value ?? 0;

        /// <summary>
        /// Unlike the factory dumpster count, the waste passed in here is never null.
        /// </summary>
        public double? GetTotalDumpstersRequiredAtSite(ProjectCalculation pc) => Div(GetTotalWasteAtSite(pc), CYPerDumpster.Value);
    }
}
