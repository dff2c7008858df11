/*
 * Maps a GCSection domain object onto a response shape by copying its fifteen input values and
 * evaluating its seven Get methods once. Unlike the factory, other and owner mappers, FromDomain
 * receives the section itself rather than a ProjectCalculation. Every Get method here is called
 * with no arguments. The computed figures are stored as plain properties, so they are not
 * recalculated if inputs on the DTO change later. Ownership is carried across alongside the
 * inputs.
 */
using Portals.ObroLin.Core.ProjectCalcuations;
using System.Collections.Generic;

namespace Portals.ObroLin.API.ProjectCalculations
{
    public class GCSectionDto
    {
        public Property<string> ProjectState { get; set; }
        public Property<int?> PanelizedExteriorSkin { get; set; }
        public Property<int?> TotalGSF { get; set; }
        public Property<int?> NumberOfUnitsOrKeys { get; set; }
        public Property<int?> TotalConstructionDurationMonths { get; set; }
        public Property<int> DailyWorkingHours { get; set; }
        public Property<int> WorkingDaysOfWeek { get; set; }
        public Property<int> ExteriorSkinInstallDurationInWeeks { get; set; }
        public Property<int> MonthlyGCBudget { get; set; }
        /// <summary>
        /// Assigned without ToList or any copy in FromDomain, so enumeration of the trade
        /// selections is deferred to whoever reads TradesSelections, such as a serializer.
        /// </summary>
        public IEnumerable<TradeSelection> TradesSelections { get; set; }
        public Property<int> BidsPerSub { get; set; }
        public Property<int> CostPerHour { get; set; }
        public Property<double> HoursPerBid { get; set; }
        public Property<int> RFIsPerSub { get; set; }
        public Property<int> CostPerFRI { get; set; }

        public decimal? GetExteriorSkinInstallDurationInMonths { get; set; }
        /// <summary>
        /// GetWeeklyGCBudget and GetTotalContractedSubs are non-nullable int, so they always hold a
        /// number, zero included, while the other five computed figures may be null.
        /// </summary>
        public int GetWeeklyGCBudget { get; set; }
        public int? GetTotalRequiredBids { get; set; }
        public int GetTotalContractedSubs { get; set; }
        public double? GetCostPerBid { get; set; }
        public double? GetTotalCostReductionByReducingBids { get; set; }
        public int? GetTotalRFICost { get; set; }

        public SectionOwnership Ownership { get; set; }

        /// <summary>
        /// Throws NullReferenceException when gCSection is null, at the first property read inside
        /// the object initializer. Each Get method runs once here, and its result is frozen into
        /// the DTO.
        /// </summary>
        public static GCSectionDto FromDomain(GCSection gCSection)
        {
            return new GCSectionDto
            {
                Ownership = gCSection.Ownership,

                BidsPerSub = gCSection.BidsPerSub,
                CostPerFRI = gCSection.CostPerFRI,
                CostPerHour = gCSection.CostPerHour,
                DailyWorkingHours = gCSection.DailyWorkingHours,
                ExteriorSkinInstallDurationInWeeks = gCSection.ExteriorSkinInstallDurationInWeeks,

                GetCostPerBid = gCSection.GetCostPerBid(),
                GetExteriorSkinInstallDurationInMonths = gCSection.GetExteriorSkinInstallDurationInMonths(),
                GetTotalContractedSubs = gCSection.GetTotalContractedSubs(),
                GetTotalCostReductionByReducingBids = gCSection.GetTotalCostReductionByReducingBids(),
                GetTotalRequiredBids = gCSection.GetTotalRequiredBids(),
                GetTotalRFICost = gCSection.GetTotalRFICost(),
                GetWeeklyGCBudget = gCSection.GetWeeklyGCBudget(),
                HoursPerBid = gCSection.HoursPerBid,
                MonthlyGCBudget = gCSection.MonthlyGCBudget,
                NumberOfUnitsOrKeys = gCSection.NumberOfUnitsOrKeys,
                PanelizedExteriorSkin = gCSection.PanelizedExteriorSkin,
                TotalGSF = gCSection.TotalGSF,
                ProjectState = gCSection.ProjectState,
                RFIsPerSub = gCSection.RFIsPerSub,
                TotalConstructionDurationMonths = gCSection.TotalConstructionDurationMonths,
                TradesSelections = gCSection.TradesSelections,
                WorkingDaysOfWeek = gCSection.WorkingDaysOfWeek
            };
        }
    }
}
