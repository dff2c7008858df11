/*
 * Shapes the owner section of a project calculation for the API. Development costs, revenue
 * settings and financing rates are copied from projectCalculation.OwnerSection, and five budget
 * and revenue figures are computed once during mapping. Four of those Get methods receive the
 * whole calculation, while GetTotalDevelopmentBudget is called with no arguments. The results sit
 * in plain nullable properties and are not refreshed if inputs change on the DTO afterwards.
 */
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.API.ProjectCalculations
{
    public class OwnerSectionDto
    {
        public SectionOwnership Ownership { get; set; }

        public Property<double> LandCost { get; set; }
        public Property<double?> AEFees { get; set; }
        public Property<double> ImpactFees { get; set; }
        public Property<int> OtherDevelopmentCosts { get; set; }
        public Property<int?> TotalConstructionBudget { get; set; }

        /// <summary>
        /// Computed figures are interleaved with the inputs below; the plain int? members without
        /// Property are the five that the mapper fills from Get methods.
        /// </summary>
        public int? GetTotalDevelopmentBudget { get; set; }

        public int? GetConstructionBudgetOverGSF { get; set; }
        public int? GetDevelopmentBudgetOverGSF { get; set; }
        public Property<int?> ExteriorSkinBudget { get; set; }
        public Property<string> RevenueType { get; set; }
        public Property<int> AvgDailyRate { get; set; }
        public Property<int> OccupancyRate { get; set; }

        public int? GetRevenuePerDay { get; set; }
        public Property<double> MonthlyLeaseRate { get; set; }

        public int? GetTotalMonthlyLeaseRevenuesFor { get; set; }

        public Property<int> LoanToValue { get; set; }
        public Property<double> AnnualCostOfEquity { get; set; }
        public Property<double> AnnualCostOfDebt { get; set; }


        /// <summary>
        /// Reads projectCalculation.OwnerSection once into section. A null calculation or section
        /// causes NullReferenceException at the first initializer entry, before any value is
        /// copied. All thirteen Property inputs and Ownership are copied.
        /// </summary>
        public static OwnerSectionDto FromProjectCalculator(ProjectCalculation projectCalculation)
        {
            var section = projectCalculation.OwnerSection;

            return new OwnerSectionDto
            {
                AEFees = section.AEFees,
                AnnualCostOfDebt = section.AnnualCostOfDebt,
                AnnualCostOfEquity = section.AnnualCostOfEquity,
                AvgDailyRate = section.AvgDailyRate,
                ExteriorSkinBudget = section.ExteriorSkinBudget,
                GetConstructionBudgetOverGSF = section.GetConstructionBudgetOverGSF(projectCalculation),
                GetDevelopmentBudgetOverGSF = section.GetDevelopmentBudgetOverGSF(projectCalculation),
                GetRevenuePerDay = section.GetRevenuePerDay(projectCalculation),

                GetTotalMonthlyLeaseRevenuesFor = section.GetTotalMonthlyLeaseRevenuesFor(projectCalculation),
                GetTotalDevelopmentBudget = section.GetTotalDevelopmentBudget(),
                ImpactFees = section.ImpactFees,
                LandCost = section.LandCost,
                LoanToValue = section.LoanToValue,
                MonthlyLeaseRate = section.MonthlyLeaseRate,
                OccupancyRate = section.OccupancyRate,
                OtherDevelopmentCosts = section.OtherDevelopmentCosts,
                Ownership = section.Ownership,
                RevenueType = section.RevenueType,
                TotalConstructionBudget = section.TotalConstructionBudget
            };
        }
    }
}
