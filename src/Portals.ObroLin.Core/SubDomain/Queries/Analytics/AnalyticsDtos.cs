/*
 * Result shapes for the analytics queries. DateListPair and ResultOfDataSpread hold items grouped
 * under bucket start dates for daily, weekly and monthly periods. ChartsDto holds the same three
 * periods as one summed number per date, and its subclasses nest further series: views, cost
 * savings, or one series per library operation type. OverallStatsDto carries row counts for the
 * whole set and for trailing windows of 1, 7 and 30 days, which subclasses extend with views,
 * values and completion figures.
 */
using System;
using System.Collections.Generic;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.Core.SubDomain.Queries.Analytics
{
    /// <summary>
    /// Items are the rows whose date falls in the bucket starting at Date. Buckets are created only
    /// for dates that have rows, so a missing date means zero.
    /// </summary>
    public class DateListPair<T>
    {
        public DateListPair(DateTime date, IEnumerable<T> items)
        {
            Date = date;
            Items = items;
        }

        public DateTime Date { get; }
        public IEnumerable<T> Items { get; }
    }

    public class ResultOfDataSpread<T>
    {
        public IEnumerable<DateListPair<T>> Daily { get; set; }
        public IEnumerable<DateListPair<T>> Weekly { get; set; }
        public IEnumerable<DateListPair<T>> Monthly { get; set; }
    }

    public class ChartsDto
    {
        /// <summary>
        /// Keys are bucket start dates: calendar days for Daily, week starts for Weekly and month
        /// starts for Monthly.
        /// </summary>
        public Dictionary<DateTime, decimal> Daily { get; set; }
        public Dictionary<DateTime, decimal> Weekly { get; set; }
        public Dictionary<DateTime, decimal> Monthly { get; set; }
    }

    public class ProjectChartsDto : ChartsDto
    {
        public ChartsDto Views { get; set; }
    }

    public class ProjectCalculationChartsDto : ChartsDto
    {
        public ChartsDto TotalCostSaving { get; set; }
    }

    public class LibraryChartsDto : ChartsDto
    {
        /// <summary>
        /// The chart handler fills one entry for every EntityOperationType value, including types
        /// with no recorded counters.
        /// </summary>
        public Dictionary<EntityOperationType, ChartsDto> Views { get; set; }
    }

    public class OverallStatsDto
    {
        public int Total { get; set; }
        public int LastDay { get; set; }
        public int Last7Days { get; set; }
        public int Last30Days { get; set; }
    }

    public class ProjectOverallDto : OverallStatsDto
    {
        public int TotalViews { get; set; }
        public decimal TotalValue { get; set; }
    }

    public class ProjectCalculationOverallDto : OverallStatsDto
    {
        public int Completed { get; set; }
        /// <summary>
        /// The handler sums only non-null savings, so calculations without a saving add nothing.
        /// </summary>
        public decimal? TotalCostSaving { get; set; }
    }

    public class LibraryOverallDto : OverallStatsDto
    {
        public int Views { get; set; }
        public int Downloads { get; set; }
        public int Favorites { get; set; }
    }

    /// <summary>
    /// A reduced calculation row used by the creation-date spread in place of the full entity.
    /// </summary>
    public class MiniProjectCalculationDto
    {
        public Guid Id { get; set; }
        public string ProjectName { get; set; }
        public ProjectCalculationStatus Status { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
