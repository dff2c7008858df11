/*
 * Flattens the factory section of a project calculation into a response shape. The section's
 * stored inputs are copied as they stand, and each derived figure is computed once during mapping.
 * FromProjectCalculator reads pc.FactorySection, copies its Ownership and all twelve Property
 * inputs, then calls the section's seven Get methods. Each Get method is given the whole
 * calculation pc, and its result is stored in a plain nullable property. Those results are a
 * snapshot: editing an input on the DTO afterwards does not recompute any of them.
 */
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.API.ProjectCalculations
{
    public class FactorySectionDto
    {
        public SectionOwnership Ownership { get; set; }

        public Property<string> FactoryState { get; set; }
        public Property<int> AveragePanelSize { get; set; }
        public Property<double> FactoryOutputPanelDay { get; set; }
        public Property<int> FactoryWorkingDaysPerWeek { get; set; }
        public Property<int> DailyWorkingHours { get; set; }
        public Property<int> StationsOnFactoryLine { get; set; }
        public Property<int?> FactoryCrewSize { get; set; }
        public Property<double> FactoryCostPerManHour { get; set; }
        public Property<double> StateFactoryWCRate { get; set; }
        public Property<double> FactoryWasteFactor { get; set; }
        public Property<double> FactoryWastePer1000SQFT { get; set; }
        public Property<double> CYPerDumpster { get; set; }

        /// <summary>
        /// Derived values start here. They are set only by FromProjectCalculator, which assigns
        /// each section method's result directly with no defaulting, so these fields carry whatever
        /// the calculation produced.
        /// </summary>
        public int? GetExpectedNumberOfPanels { get; set; }
        public int? GetFactoryWorkingDaysRequired { get; set; }
        /// <summary>
        /// GetFactoryWorkingWeeks is the only decimal result and the two waste figures below are
        /// double; the other four computed values are int?.
        /// </summary>
        public decimal? GetFactoryWorkingWeeks { get; set; }
        public int? GetAnticipatedManhoursToPrefabricateJob { get; set; }
        public int? GetTotalFactoryDirectLaborCost { get; set; }
        public double? GetTotalWasteAtFactory { get; set; }
        public double? GetTotalDumpstersRequiredAtFactory { get; set; }

        /// <summary>
        /// Throws NullReferenceException if pc or pc.FactorySection is null, since pc is
        /// dereferenced at once and section at the first initializer entry. The Get methods are
        /// passed pc, the whole calculation, rather than only section, and are each evaluated
        /// exactly once per call of this mapper.
        /// </summary>
        public static FactorySectionDto FromProjectCalculator(ProjectCalculation pc)
        {
            var section = pc.FactorySection;

            return new FactorySectionDto
            {
                Ownership = section.Ownership,
                AveragePanelSize = section.AveragePanelSize,
                CYPerDumpster = section.CYPerDumpster,
                DailyWorkingHours = section.DailyWorkingHours,
                FactoryCrewSize = section.FactoryCrewSize,
                FactoryCostPerManHour = section.FactoryCostPerManHour,
                FactoryOutputPanelDay = section.FactoryOutputPanelDay,
                FactoryState = section.FactoryState,
                FactoryWasteFactor = section.FactoryWasteFactor,
                FactoryWastePer1000SQFT = section.FactoryWastePer1000SQFT,
                FactoryWorkingDaysPerWeek = section.FactoryWorkingDaysPerWeek,

                GetAnticipatedManhoursToPrefabricateJob = section.GetAnticipatedManhoursToPrefabricateJob(pc),
                GetExpectedNumberOfPanels = section.GetExpectedNumberOfPanels(pc),
                GetFactoryWorkingDaysRequired = section.GetFactoryWorkingDaysRequired(pc),
                GetFactoryWorkingWeeks = section.GetFactoryWorkingWeeks(pc),
                GetTotalDumpstersRequiredAtFactory = section.GetTotalDumpstersRequiredAtFactory(pc),
                GetTotalFactoryDirectLaborCost = section.GetTotalFactoryDirectLaborCost(pc),
                GetTotalWasteAtFactory = section.GetTotalWasteAtFactory(pc),
                StateFactoryWCRate = section.StateFactoryWCRate,
                StationsOnFactoryLine = section.StationsOnFactoryLine
            };
        }
    }
}
