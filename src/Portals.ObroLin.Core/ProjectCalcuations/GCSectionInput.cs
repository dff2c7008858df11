/*
 * The editable general-contractor inputs of a calculation: project state, sizes, schedule, budget,
 * and bid and RFI figures, plus the trades and whether each is selected.
 */
using System.Collections.Generic;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class GCSectionInput : Section
    {
        public SectionOwnership Ownership { get; set; }
        /// <summary>
        /// The scaffolding estimate in SiteAndSubSection matches this exactly against "AZ" and
        /// "CA"; any other value gives no rate.
        /// </summary>
        public Property<string> ProjectState { get; set; }
        /// <summary>
        /// These four size inputs are nullable, unlike the rest, so outputs built on them stay null
        /// until they are set.
        /// </summary>
        public Property<int?> PanelizedExteriorSkin { get; set; }
        public Property<int?> TotalGSF { get; set; }
        public Property<int?> NumberOfUnitsOrKeys { get; set; }
        public Property<int?> TotalConstructionDurationMonths { get; set; }
        public Property<int> DailyWorkingHours { get; set; }
        public Property<int> WorkingDaysOfWeek { get; set; }
        public Property<int> ExteriorSkinInstallDurationInWeeks { get; set; }
        public Property<int> MonthlyGCBudget { get; set; }
        public Property<int> BidsPerSub { get; set; }
        public Property<int> CostPerHour { get; set; }
        public Property<double> HoursPerBid { get; set; }
        public Property<int> RFIsPerSub { get; set; }
        public Property<int> CostPerFRI { get; set; }
        /// <summary>
        /// Starts as an empty list, so GCSection.Update and the subcontractor count can use it
        /// immediately.
        /// </summary>
        public List<TradeSelection> TradesSelections { get; set; } = new List<TradeSelection>();
    }
}
