using System.Collections.Generic;
using System.Linq;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class GCSection : Section
    {
        public SectionOwnership Ownership { get; set; }
        public Property<string> ProjectState { get; set; }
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
        public ICollection<TradeSelection> TradesSelections { get; set; } = new List<TradeSelection>();

        /// <summary>
        /// Also takes the input's trade selections, by name.
        /// </summary>
        public override void Update(object input, ProjectCalculationActors actor = ProjectCalculationActors.None)
        {
            base.Update(input, actor);
            foreach (var trade in (input as GCSectionInput)?.TradesSelections ?? new List<TradeSelection>())
            {
                var selection = TradesSelections.FirstOrDefault(t => t.Name == trade.Name);
                if (selection == null)
                {
                    TradesSelections.Add(new TradeSelection {Name = trade.Name, IsSelected = trade.IsSelected});
                }
                else
                {
                    selection.IsSelected = trade.IsSelected;
                }
            }
        }

        public decimal? GetExteriorSkinInstallDurationInMonths() => ExteriorSkinInstallDurationInWeeks.Value * 12m / 52;

        public int GetWeeklyGCBudget() => MonthlyGCBudget.Value * 12 / 52;

        public int GetTotalContractedSubs() => TradesSelections.Count(t => t.IsSelected);

        public int? GetTotalRequiredBids() => GetTotalContractedSubs() * BidsPerSub.Value;

        public double? GetCostPerBid() => HoursPerBid.Value * CostPerHour.Value;

        public double? GetTotalCostReductionByReducingBids() => GetTotalRequiredBids() * GetCostPerBid();

        public int? GetTotalRFICost() => GetTotalContractedSubs() * RFIsPerSub.Value * CostPerFRI.Value;
    }
}
