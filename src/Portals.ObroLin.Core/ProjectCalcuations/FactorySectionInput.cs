/*
 * The editable factory inputs of a calculation. Each is a Property holding a value and the actor
 * that last set it, alongside the section's ownership.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class FactorySectionInput : Section
    {
        public SectionOwnership Ownership { get; set; }
        public Property<string> FactoryState { get; set; }
        public Property<int> AveragePanelSize { get; set; }
        public Property<double> FactoryOutputPanelDay { get; set; }
        public Property<int> FactoryWorkingDaysPerWeek { get; set; }
        public Property<int> DailyWorkingHours { get; set; }
        public Property<int> StationsOnFactoryLine { get; set; }
        /// <summary>
        /// The only nullable input here. While it is unset, the manhours and labor cost that use it
        /// come out null.
        /// </summary>
        public Property<int?> FactoryCrewSize { get; set; }
        public Property<double> FactoryCostPerManHour { get; set; }
        public Property<double> StateFactoryWCRate { get; set; }
        public Property<double> FactoryWasteFactor { get; set; }
        public Property<double> FactoryWastePer1000SQFT { get; set; }
        public Property<double> CYPerDumpster { get; set; }
    }
}
