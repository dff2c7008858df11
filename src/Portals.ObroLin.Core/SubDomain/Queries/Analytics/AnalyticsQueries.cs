/*
 * Answers dashboard analytics requests against the database context. The request types carry no
 * data: their generic arguments choose the entity set and the result shape, and each handler class
 * has one Handle per supported pair. AnalyticsHandler supplies the shared steps. Dates loads every
 * row's CreationDate, and Spread groups dated rows into daily, weekly and monthly buckets over
 * trailing windows from Clock.Now. Series sums each bucket into a chart dictionary. Counting,
 * filtering and summing mostly run in memory after whole columns or sets are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.ProjectCalcuations;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals;
using Portals.ObroLin.Core.SubDomain.Queries.ProductQuotes;
using Portals.ObroLin.Core.SubDomain.Queries.Projects;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Extensions;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Queries.Analytics
{
    /// <summary>
    /// Shorthand with OverallStatsDto as the result; in this handler only User is answered in this
    /// form.
    /// </summary>
    public class GetOverallStatsQuery<T> : GetOverallStatsQuery<T, OverallStatsDto>
    {
    }

    /// <summary>
    /// T picks the entity set, which must map a DateTime CreationDate; TDto picks the result type
    /// that the handler fills.
    /// </summary>
    public class GetOverallStatsQuery<T, TDto> : IRequest<TDto>
    {
    }

    /// <summary>
    /// Shorthand with a plain ChartsDto result; only User is answered in this form.
    /// </summary>
    public class GetAnalyticsChartQuery<T> : GetAnalyticsChartQuery<T, ChartsDto>
    {
    }

    public class GetAnalyticsChartQuery<T, TDto> : IRequest<TDto>
    {
    }

    /// <summary>
    /// Charts the summed Value of engineering proposals per bucket instead of counting rows.
    /// </summary>
    public class GetEngineeringProposalsValueAnalyticsChartQuery : IRequest<ChartsDto>
    {
    }

    /// <summary>
    /// TDto alone picks the entity, since each handler method pairs one DTO type with one entity
    /// type.
    /// </summary>
    public class GetDataByCreationDateQuery<TDto> : IRequest<ResultOfDataSpread<TDto>>
    {
    }

    /// <summary>
    /// Answered with every AnalyticsReport row, unfiltered and in no set order.
    /// </summary>
    public class GetAnalyticsReports : IRequest<List<AnalyticsReport>>
    {
    }

    /// <summary>
    /// CreationDate is read by name; the periods are those of users-data.
    /// </summary>
    public abstract class AnalyticsHandler
    {
        /// <summary>
        /// The context injected through each derived handler's constructor.
        /// </summary>
        protected readonly ObroLinDbContext Context;

        protected AnalyticsHandler(ObroLinDbContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Selects only the property named CreationDate through EF.Property, so just that column is
        /// read, for every row with no filter; T must map a DateTime property of that name.
        /// </summary>
        protected Task<List<DateTime>> Dates<T>() where T : class => Context.Set<T>().Select(e => EF.Property<DateTime>(e, "CreationDate")).ToListAsync();

        /// <summary>
        /// Buckets dated rows for the three periods. The rows are enumerated once per period, three
        /// times in all, and every caller here passes an in-memory sequence.
        /// </summary>
        protected static ResultOfDataSpread<TItem> Spread<TItem>(IEnumerable<(DateTime Date, TItem Item)> rows)
        {
            // Keeps rows at or after Clock.Now minus the window, groups them by period key and
            // orders the groups by ascending date. If now is 10:00 on day D, the daily window
            // starts at 10:00 on D−30, so up to 31 calendar-day keys can appear, the oldest
            // covering only its later hours. Rows at 09:00 and 18:00 on one day share a single
            // pair.
            List<DateListPair<TItem>> By(int days, Func<DateTime, DateTime> key) => rows.Where(r => r.Date >= Clock.Now.AddDays(-days))
                .GroupBy(r => key(r.Date), r => r.Item).OrderBy(g => g.Key).Select(g => new DateListPair<TItem>(g.Key, g.ToList())).ToList();
            // The windows are 30 days for daily, 140 days (twenty weeks) for weekly and 365 days
            // for monthly.
            return new ResultOfDataSpread<TItem> {Daily = By(30, d => d.Date), Weekly = By(140, d => d.GetWeekStart()), Monthly = By(365, d => d.GetMonthStart())};
        }

        /// <summary>
        /// Spreads the rows, then sums each bucket's decimals under its start date. Keys cannot
        /// collide because they come from GroupBy. Three rows on one day, each weighted 1m, give
        /// Daily[that day] = 3. Only the three base dictionaries are set; a subclass's extra series
        /// are left to the caller.
        /// </summary>
        protected static TDto Series<TDto>(IEnumerable<(DateTime, decimal)> rows) where TDto : ChartsDto, new()
        {
            var spread = Spread(rows);
            Dictionary<DateTime, decimal> Sum(IEnumerable<DateListPair<decimal>> pairs) => pairs.ToDictionary(p => p.Date, p => p.Items.Sum());
            return new TDto {Daily = Sum(spread.Daily), Weekly = Sum(spread.Weekly), Monthly = Sum(spread.Monthly)};
        }

        /// <summary>
        /// Each counter contributes its Count on its Date, so counters of 5 and 2 on the same day
        /// chart as 7.
        /// </summary>
        protected static ChartsDto Series(IEnumerable<ViewCounter> views) => Series<ChartsDto>(views.Select(v => (v.Date, (decimal) v.Count)));
    }

    /// <summary>
    /// Builds headline counts. Users get plain row counts. Projects, product quotes and engineering
    /// proposals add total views and total value. Calculations and library items add their own
    /// aggregates on top of the same base counts.
    /// </summary>
    public class GetOverallStatsQueryHandler : AnalyticsHandler, IRequestHandler<GetOverallStatsQuery<User>, OverallStatsDto>,
        IRequestHandler<GetOverallStatsQuery<Project, ProjectOverallDto>, ProjectOverallDto>, IRequestHandler<GetOverallStatsQuery<ProductQuote, ProjectOverallDto>, ProjectOverallDto>,
        IRequestHandler<GetOverallStatsQuery<EngineeringProposal, ProjectOverallDto>, ProjectOverallDto>,
        IRequestHandler<GetOverallStatsQuery<ProjectCalculation, ProjectCalculationOverallDto>, ProjectCalculationOverallDto>,
        IRequestHandler<GetOverallStatsQuery<DetailItem, LibraryOverallDto>, LibraryOverallDto>
    {
        public GetOverallStatsQueryHandler(ObroLinDbContext context) : base(context)
        {
        }

        public Task<OverallStatsDto> Handle(GetOverallStatsQuery<User> request, CancellationToken token) => Overall(request);

        /// <summary>
        /// Projects, product quotes and engineering proposals share one path and differ only in the
        /// view-counter set passed in.
        /// </summary>
        public Task<ProjectOverallDto> Handle(GetOverallStatsQuery<Project, ProjectOverallDto> request, CancellationToken token) => Overall(request, Context.ProjectViews);

        public Task<ProjectOverallDto> Handle(GetOverallStatsQuery<ProductQuote, ProjectOverallDto> request, CancellationToken token) => Overall(request, Context.ProductQuoteViews);

        public Task<ProjectOverallDto> Handle(GetOverallStatsQuery<EngineeringProposal, ProjectOverallDto> request, CancellationToken token) => Overall(request, Context.EngineeringProposalViews);

        /// <summary>
        /// Loads Status and TotalCostSaving of every calculation, then counts and sums in memory.
        /// Completed counts every status except Draft. Sum skips null savings: 100, null and 50
        /// give 150, and an empty set gives 0.
        /// </summary>
        public async Task<ProjectCalculationOverallDto> Handle(GetOverallStatsQuery<ProjectCalculation, ProjectCalculationOverallDto> request, CancellationToken token)
        {
            var overall = await Overall(request);
            var results = await Context.ProjectCalculations.Select(pc => new {pc.Status, pc.CalculationResult.TotalCostSaving}).ToListAsync(token);
            overall.Completed = results.Count(pc => pc.Status != ProjectCalculationStatus.Draft);
            overall.TotalCostSaving = results.Sum(pc => pc.TotalCostSaving);
            return overall;
        }

        /// <summary>
        /// Views and Downloads each sum Count over the DetailItemViews rows of that operation type.
        /// Favorites counts every favorite row across all users and items.
        /// </summary>
        public async Task<LibraryOverallDto> Handle(GetOverallStatsQuery<DetailItem, LibraryOverallDto> request, CancellationToken token)
        {
            var overall = await Overall(request);
            var views = await Context.DetailItemViews.ToListAsync(token);
            int Count(EntityOperationType type) => views.Where(v => v.OperationType == type).Sum(v => v.Count);
            overall.Views = Count(EntityOperationType.View);
            overall.Downloads = Count(EntityOperationType.Download);
            overall.Favorites = await Context.DetailItemFavorites.CountAsync(token);
            return overall;
        }

        /// <summary>
        /// Loads every CreationDate of T, then counts in memory. Total is the row count. The other
        /// fields use rolling windows from Clock.Now rather than calendar days: at 10:00, LastDay
        /// counts rows since 10:00 the previous day. A row dated after now falls in every window.
        /// </summary>
        private async Task<TDto> Overall<T, TDto>(GetOverallStatsQuery<T, TDto> request) where T : class where TDto : OverallStatsDto, new()
        {
            var dates = await Dates<T>();
            int Since(int days) => dates.Count(date => date >= Clock.Now.AddDays(-days));
            return new TDto {Total = dates.Count, LastDay = Since(1), Last7Days = Since(7), Last30Days = Since(30)};
        }

        /// <summary>
        /// Adds TotalViews, summed in the database over the given counters, which gives 0 when
        /// there are none. It also adds TotalValue, the sum of every row's decimal property named
        /// Value, so T must map such a property.
        /// </summary>
        private async Task<ProjectOverallDto> Overall<T>(GetOverallStatsQuery<T, ProjectOverallDto> request, IQueryable<ViewCounter> views) where T : class
        {
            var overall = await Overall(request);
            overall.TotalViews = await views.SumAsync(v => v.Count);
            // The Value column is loaded in full and then summed in memory.
            overall.TotalValue = (await Context.Set<T>().Select(e => EF.Property<decimal>(e, "Value")).ToListAsync()).Sum();
            return overall;
        }
    }

    /// <summary>
    /// Builds chart series for the same entity and DTO pairs, plus the engineering proposal value
    /// chart. Each base series counts rows per bucket, and the subclass DTOs add view, saving or
    /// per-operation series.
    /// </summary>
    public class GetAnalyticsChartQueryHandler : AnalyticsHandler, IRequestHandler<GetAnalyticsChartQuery<User>, ChartsDto>,
        IRequestHandler<GetAnalyticsChartQuery<Project, ProjectChartsDto>, ProjectChartsDto>, IRequestHandler<GetAnalyticsChartQuery<ProductQuote, ProjectChartsDto>, ProjectChartsDto>,
        IRequestHandler<GetAnalyticsChartQuery<EngineeringProposal, ProjectChartsDto>, ProjectChartsDto>,
        IRequestHandler<GetAnalyticsChartQuery<ProjectCalculation, ProjectCalculationChartsDto>, ProjectCalculationChartsDto>,
        IRequestHandler<GetAnalyticsChartQuery<DetailItem, LibraryChartsDto>, LibraryChartsDto>, IRequestHandler<GetEngineeringProposalsValueAnalyticsChartQuery, ChartsDto>
    {
        public GetAnalyticsChartQueryHandler(ObroLinDbContext context) : base(context)
        {
        }

        public Task<ChartsDto> Handle(GetAnalyticsChartQuery<User> request, CancellationToken token) => Chart(request);

        public Task<ProjectChartsDto> Handle(GetAnalyticsChartQuery<Project, ProjectChartsDto> request, CancellationToken token) => Chart(request, Context.ProjectViews);

        public Task<ProjectChartsDto> Handle(GetAnalyticsChartQuery<ProductQuote, ProjectChartsDto> request, CancellationToken token) => Chart(request, Context.ProductQuoteViews);

        public Task<ProjectChartsDto> Handle(GetAnalyticsChartQuery<EngineeringProposal, ProjectChartsDto> request, CancellationToken token) => Chart(request, Context.EngineeringProposalViews);

        /// <summary>
        /// Null savings count as 0, so a calculation without a result still appears in its bucket
        /// and adds nothing to the sum.
        /// </summary>
        public async Task<ProjectCalculationChartsDto> Handle(GetAnalyticsChartQuery<ProjectCalculation, ProjectCalculationChartsDto> request, CancellationToken token)
        {
            var charts = await Chart(request);
            var results = await Context.ProjectCalculations.Select(pc => new {pc.CreationDate, pc.CalculationResult.TotalCostSaving}).ToListAsync(token);
            charts.TotalCostSaving = Series<ChartsDto>(results.Select(pc => (pc.CreationDate, pc.TotalCostSaving ?? 0)));
            return charts;
        }

        /// <summary>
        /// Every EntityOperationType value gets a series; a type with no counters maps to a
        /// ChartsDto whose three dictionaries are empty.
        /// </summary>
        public async Task<LibraryChartsDto> Handle(GetAnalyticsChartQuery<DetailItem, LibraryChartsDto> request, CancellationToken token)
        {
            var charts = await Chart(request);
            var views = await Context.DetailItemViews.ToListAsync(token);
            charts.Views = Enum.GetValues<EntityOperationType>().ToDictionary(type => type, type => Series(views.Where(v => v.OperationType == type)));
            return charts;
        }

        /// <summary>
        /// Sums each proposal's Value into its creation bucket, so two proposals of 1,000 and 500
        /// on one day chart as 1,500.
        /// </summary>
        public async Task<ChartsDto> Handle(GetEngineeringProposalsValueAnalyticsChartQuery request, CancellationToken token) =>
            Series<ChartsDto>((await Context.EngineeringProposals.Select(p => new {p.CreationDate, p.Value}).ToListAsync(token)).Select(p => (p.CreationDate, p.Value)));

        /// <summary>
        /// Weights each CreationDate as 1m, so every bucket sum is a row count; four rows created
        /// on one day give Daily[that day] = 4.
        /// </summary>
        private async Task<TDto> Chart<T, TDto>(GetAnalyticsChartQuery<T, TDto> request) where T : class where TDto : ChartsDto, new() =>
            Series<TDto>((await Dates<T>()).Select(date => (date, 1m)));

        /// <summary>
        /// Adds a Views series built from every counter row in the given set.
        /// </summary>
        private async Task<ProjectChartsDto> Chart<T>(GetAnalyticsChartQuery<T, ProjectChartsDto> request, IQueryable<ViewCounter> views) where T : class
        {
            var charts = await Chart(request);
            charts.Views = Series(await views.ToListAsync());
            return charts;
        }
    }

    /// <summary>
    /// Returns the rows themselves, mapped to DTOs and grouped under the same daily, weekly and
    /// monthly buckets as the charts.
    /// </summary>
    public class GetDataByCreationDateQueryHandler : AnalyticsHandler, IRequestHandler<GetDataByCreationDateQuery<ProjectDto>, ResultOfDataSpread<ProjectDto>>,
        IRequestHandler<GetDataByCreationDateQuery<ProductQuoteDto>, ResultOfDataSpread<ProductQuoteDto>>,
        IRequestHandler<GetDataByCreationDateQuery<EngineeringProposalDto>, ResultOfDataSpread<EngineeringProposalDto>>,
        IRequestHandler<GetDataByCreationDateQuery<MiniProjectCalculationDto>, ResultOfDataSpread<MiniProjectCalculationDto>>
    {
        public GetDataByCreationDateQueryHandler(ObroLinDbContext context) : base(context)
        {
        }

        public Task<ResultOfDataSpread<ProjectDto>> Handle(GetDataByCreationDateQuery<ProjectDto> request, CancellationToken token) => Data<Project, ProjectDto>(ProjectDto.FromDomain);

        public Task<ResultOfDataSpread<ProductQuoteDto>> Handle(GetDataByCreationDateQuery<ProductQuoteDto> request, CancellationToken token) =>
            Data<ProductQuote, ProductQuoteDto>(ProductQuoteDto.FromDomain);

        public Task<ResultOfDataSpread<EngineeringProposalDto>> Handle(GetDataByCreationDateQuery<EngineeringProposalDto> request, CancellationToken token) =>
            Data<EngineeringProposal, EngineeringProposalDto>(EngineeringProposalDto.FromDomain);

        /// <summary>
        /// The full calculation entities are loaded, then reduced in memory to the four fields.
        /// </summary>
        public Task<ResultOfDataSpread<MiniProjectCalculationDto>> Handle(GetDataByCreationDateQuery<MiniProjectCalculationDto> request, CancellationToken token) =>
            Data<ProjectCalculation, MiniProjectCalculationDto>(pc => new MiniProjectCalculationDto {Id = pc.Id, ProjectName = pc.ProjectName, Status = pc.Status, CreationDate = pc.CreationDate});

        /// <summary>
        /// Loads every entity of T in full and reads each CreationDate by name through its
        /// change-tracker entry. It maps each entity with the supplied function and spreads the
        /// resulting pairs.
        /// </summary>
        private async Task<ResultOfDataSpread<TDto>> Data<T, TDto>(Func<T, TDto> map) where T : class =>
            Spread((await Context.Set<T>().ToListAsync()).Select(e => (Context.Entry(e).Property<DateTime>("CreationDate").CurrentValue, map(e))));
    }

    public class GetAnalyticsReportsHandler : AnalyticsHandler, IRequestHandler<GetAnalyticsReports, List<AnalyticsReport>>
    {
        public GetAnalyticsReportsHandler(ObroLinDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Loads every report row with no filter or ordering.
        /// </summary>
        public Task<List<AnalyticsReport>> Handle(GetAnalyticsReports request, CancellationToken token) => Context.AnalyticsReports.ToListAsync(token);
    }
}
