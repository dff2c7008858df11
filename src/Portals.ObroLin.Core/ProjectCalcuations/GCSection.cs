/*
 * Derives the general-contractor outputs of a calculation. It merges incoming trade selections on
 * update, then computes schedule months, the weekly budget, bid counts and costs, and RFI cost
 * from the inputs and the selected trades.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class GCSection : GCSectionInput
    {
        /// <summary>
        /// Also takes the input's trade selections, by name.
        /// </summary>
        public override void Update(object input, ProjectCalculationActors actor = ProjectCalculationActors.None)
        {
            // The base update runs first. The loop then adds trades it does not know and updates
            // known ones by name; trades absent from the input are never removed, and input that
            // is not a GCSectionInput adds nothing.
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

        /// <summary>
        /// Converts weeks to months through decimal math, e.g. 26 weeks × 12 / 52 = 6 months.
        /// </summary>
        public decimal? GetExteriorSkinInstallDurationInMonths() => ExteriorSkinInstallDurationInWeeks.Value * 12m / 52;

        /// <summary>
        /// Uses integer math, so the fraction is dropped: 1000 a month gives 12000 / 52 = 230.
        /// </summary>
        public int GetWeeklyGCBudget() => MonthlyGCBudget.Value * 12 / 52;

        /// <summary>
        /// The count of selected trades; it drives both the bid total and the RFI cost.
        /// </summary>
        public int GetTotalContractedSubs() => TradesSelections.Count(t => t.IsSelected);

        public int? GetTotalRequiredBids() => GetTotalContractedSubs() * BidsPerSub.Value;

        public double? GetCostPerBid() => HoursPerBid.Value * CostPerHour.Value;

        /// <summary>
        /// Lifted arithmetic: the result is null if either the bid count or the cost per bid is
        /// null.
        /// </summary>
        public double? GetTotalCostReductionByReducingBids() => GetTotalRequiredBids() * GetCostPerBid();

        public int? GetTotalRFICost() => GetTotalContractedSubs() * RFIsPerSub.Value * CostPerFRI.Value;
    }
}
