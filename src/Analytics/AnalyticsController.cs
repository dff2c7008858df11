/*
 * Serves read-only analytics endpoints under api/analytics for users, projects, product quotes,
 * engineering proposals, project calculations and the detail library. Every endpoint except
 * users-data builds a query object, sends it through MediatR and returns the handler's result
 * unchanged in a 200 response. The users-data endpoint instead loads users through the user
 * repository and groups them by creation date into daily, weekly and monthly buckets inside the
 * action. The controller keeps no state beyond its two injected services, so the endpoints can be
 * called in any order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.ProjectCalcuations;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Core.SubDomain.Queries.Analytics;
using Portals.ObroLin.Core.SubDomain.Queries.Authentication;
using Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals;
using Portals.ObroLin.Core.SubDomain.Queries.ProductQuotes;
using Portals.ObroLin.Core.SubDomain.Queries.Projects;
using Portals.ObroLin.SharedKernel.Domain.Repositories;
using Portals.ObroLin.SharedKernel.Extensions;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.API.Analytics
{
    /// <summary>
    /// Every action route below is appended to this prefix, so users-overall is served at
    /// api/analytics/users-overall.
    /// </summary>
    [Route("api/analytics")]
    public class AnalyticsController : Controller
    {
        /// <summary>
        /// Only GetUserData reads this repository; the other actions reach their data through the
        /// mediator.
        /// </summary>
        private readonly IRepository<User> _userRepository;
        private readonly IMediator _mediator;

        public AnalyticsController(IRepository<User> userRepository, IMediator mediator)
        {
            _userRepository = userRepository;
            _mediator = mediator;
        }


        /// <summary>
        /// Get users overall
        /// </summary>
        /// <returns></returns>
        [HttpGet("users-overall")]
        public async Task<IActionResult> GetUserAnalyticsOverall()
        {
            // The user queries take only the entity type, while the other areas also pass a DTO
            // type that picks the output shape.
            var query = new GetOverallStatsQuery<User>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get users charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("users-charts")]
        public async Task<IActionResult> GetUserAnalyticsCharts()
        {
            var query = new GetAnalyticsChartQuery<User>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get users data
        /// </summary>
        /// <returns></returns>
        [HttpGet("users-data")]
        public async Task<IActionResult> GetUserData()
        {
            // Taking the time once gives all three windows the same reference point, so a request
            // near midnight cannot compare against two different instants.
            var now = Clock.Now;
            // Fixed day counts rather than calendar units: with now at noon on 10 March, yearAgo
            // is noon on the same date 365 days earlier, one day short of a calendar year when a
            // 29 February falls in between.
            var yearAgo = now.Subtract(TimeSpan.FromDays(365));
            var monthAgo = now.Subtract(TimeSpan.FromDays(30));
            // 140 days is exactly 20 weeks, the span of the weekly series.
            var twentyWeeksAgo = now.Subtract(TimeSpan.FromDays(140));

            // Both bounds are strict, so a user created exactly at yearAgo or exactly at now is
            // left out. The three groupings below all work on this one result instead of querying
            // again.
            var users = await _userRepository.GetAllAsync(u => u.CreationDate > yearAgo && u.CreationDate < now);

            // Groups are keyed by calendar date, and a day with no new users gets no entry. The
            // client has to fill such gaps itself.
            var daily = users.Where(u => u.CreationDate >= monthAgo).GroupBy(u => u.CreationDate.Date)
                .Select(g => new DateListPair<MiniUserDto>(g.Key, g.Select(MiniUserDto.FromDomain)));
            
            // Users whose dates map to the same GetWeekStart value share one bucket. Because the
            // 140-day cutoff is an arbitrary instant, the oldest bucket can hold only part of its
            // week.
            var weekly = users.Where(u => u.CreationDate >= twentyWeeksAgo)
                .GroupBy(u => u.CreationDate.GetWeekStart()).Select(g => new DateListPair<MiniUserDto>(g.Key, g.Select(MiniUserDto.FromDomain)));
            
            // No extra cutoff here, so the monthly series covers the whole 365-day load, and its
            // oldest bucket can hold only part of its month.
            var monthly = users.GroupBy(u => u.CreationDate.GetMonthStart()).Select(g => new DateListPair<MiniUserDto>(g.Key, g.Select(MiniUserDto.FromDomain)));

            // The three series are deferred LINQ sequences, so the grouping runs when the response
            // is serialized rather than at this point.
            var result = new ResultOfDataSpread<MiniUserDto>()
            {
                Daily = daily,
                Weekly = weekly,
                Monthly = monthly
            };

            return Ok(result);
        }

        /// <summary>
        /// Get projects overall
        /// </summary>
        /// <returns></returns>
        [HttpGet("projects-overall")]
        public async Task<IActionResult> GetProjectsAnalyticsOverall()
        {
            // The first type argument names the entity to measure and the second names the DTO the
            // handler fills.
            var query = new GetOverallStatsQuery<Project, ProjectOverallDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }
        
        /// <summary>
        /// Get projects charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("projects-charts")]
        public async Task<IActionResult> GetProjectsAnalyticsCharts()
        {
            var query = new GetAnalyticsChartQuery<Project, ProjectChartsDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get projects data
        /// </summary>
        /// <returns></returns>
        [HttpGet("projects-data")]
        public async Task<IActionResult> GetProjectsData()
        {
            // This query names only the DTO type and carries no date bounds, unlike GetUserData,
            // which applies its windows inline.
            var query = new GetDataByCreationDateQuery<ProjectDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get product quotes overall
        /// </summary>
        /// <returns></returns>
        [HttpGet("product-quotes-overall")]
        public async Task<IActionResult> GetProductQuotesAnalyticsOverall()
        {
            // Product quotes reuse the project overall DTO, so this response has the same shape as
            // projects-overall.
            var query = new GetOverallStatsQuery<ProductQuote, ProjectOverallDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get product quote charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("product-quotes-charts")]
        public async Task<IActionResult> GetProductQuotesAnalyticsCharts()
        {
            // Product quote charts likewise reuse the project chart DTO.
            var query = new GetAnalyticsChartQuery<ProductQuote, ProjectChartsDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get product quote data
        /// </summary>
        /// <returns></returns>
        [HttpGet("product-quotes-data")]
        public async Task<IActionResult> GetProductQuotesData()
        {
            var query = new GetDataByCreationDateQuery<ProductQuoteDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get engineering proposals overall
        /// </summary>
        /// <returns></returns>
        [HttpGet("engineering-proposals-overall")]
        public async Task<IActionResult> GetEngineeringProposalsAnalyticsOverall()
        {
            // Engineering proposals also reuse the project overall DTO shape.
            var query = new GetOverallStatsQuery<EngineeringProposal, ProjectOverallDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get engineering proposals charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("engineering-proposals-charts")]
        public async Task<IActionResult> GetEngineeringProposalsAnalyticsCharts()
        {
            // This is the same project chart shape. The value-based chart below is a separate
            // endpoint.
            var query = new GetAnalyticsChartQuery<EngineeringProposal, ProjectChartsDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get engineering proposals value charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("engineering-proposals-value-charts")]
        public async Task<IActionResult> GetEngineeringProposalsValueAnalyticsCharts()
        {
            // This query takes no type arguments, so everything about its output is fixed by the
            // query class and its handler.
            var query = new GetEngineeringProposalsValueAnalyticsChartQuery();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get engineering proposal data
        /// </summary>
        /// <returns></returns>
        [HttpGet("engineering-proposals-data")]
        public async Task<IActionResult> GetEngineeringProposalsData()
        {
            var query = new GetDataByCreationDateQuery<EngineeringProposalDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }


        /// <summary>
        /// Get project calculations overall
        /// </summary>
        /// <returns></returns>
        [HttpGet("project-calcs-overall")]
        public async Task<IActionResult> GetPCAnalyticsOverall()
        {
            // Project calculations have their own overall DTO instead of reusing the project
            // shape.
            var query = new GetOverallStatsQuery<ProjectCalculation, ProjectCalculationOverallDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get project calculation charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("project-calcs-charts")]
        public async Task<IActionResult> GetPCAnalyticsCharts()
        {
            // Project calculations also have their own chart DTO type.
            var query = new GetAnalyticsChartQuery<ProjectCalculation, ProjectCalculationChartsDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get project calculations data
        /// </summary>
        /// <returns></returns>
        [HttpGet("project-calcs-data")]
        public async Task<IActionResult> GetProjectCalcsData()
        {
            // This uses the reduced calculation DTO, as users-data does with MiniUserDto.
            var query = new GetDataByCreationDateQuery<MiniProjectCalculationDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get library overall
        /// </summary>
        /// <returns></returns>
        [HttpGet("library-overall")]
        public async Task<IActionResult> GetLibraryAnalyticsOverall()
        {
            // Library analytics are computed over DetailItem entities.
            var query = new GetOverallStatsQuery<DetailItem, LibraryOverallDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }

        /// <summary>
        /// Get library charts
        /// </summary>
        /// <returns></returns>
        [HttpGet("library-charts")]
        public async Task<IActionResult> GetLibraryAnalyticsCharts()
        {
            // The library chart endpoint pairs DetailItem with its own chart DTO.
            var query = new GetAnalyticsChartQuery<DetailItem, LibraryChartsDto>();

            var result = await _mediator.Send(query);

            return Ok(result);
        }
    }
}
