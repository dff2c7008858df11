/*
 * Records daily view counts for projects, detail items, product quotes and engineering proposals,
 * each PUT endpoint keeping one counter row per entity per day. Every action reads today's date
 * once from Clock and looks up the matching row in its entity set on the shared DbContext. It then
 * creates that row with a count of 1 if absent, or increments the tracked row otherwise, and
 * saves. Detail-item counters are also split by operation type, taken from the request body.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.API.Analytics
{
    /// <summary>
    /// Request body for the detail-item endpoint; only OperationType is read from the body, since
    /// Id is overwritten from the route.
    /// </summary>
    public class IncrementDetailItemViewsCommand
    {
        public Guid Id { get; set; }
        public EntityOperationType OperationType { get; set; }
    }

    [Route("api/tracker")]
    public class TrackerController : Controller
    {
        private readonly ObroLinDbContext _dbContext;
        private readonly IMediator _mediator;


        public TrackerController(ObroLinDbContext dbContext, IMediator mediator)
        {
            _dbContext = dbContext;
            _mediator = mediator;
        }

        [HttpPut("project/{id}")]
        public async Task<IActionResult> IncrementProjectViews(Guid id)
        {
            var dbset = _dbContext.Set<ProjectViews>();
            // Today is read once so the lookup and any new row use the same date; a row from
            // yesterday never matches, so each day starts a fresh counter at 1.
            var today = Clock.Today;
            var projectViews = dbset.FirstOrDefault(projectViews => projectViews.ProjectId == id && projectViews.Date == today);

            // No row yet for this project today: this request is the first view, so the count
            // starts at 1.
            if (projectViews is null)
            {
                projectViews = new ProjectViews()
                {
                    Count = 1,
                    Date = today,
                    ProjectId = id,
                };

                dbset.Add(projectViews);
            }
            else
            {
                // The row was loaded through the context and is tracked, so the increment is
                // written by the following SaveChangesAsync without an explicit Update.
                projectViews.Count++;
            }

            await _dbContext.SaveChangesAsync();

            return Ok();
        }

        [HttpPut("detail-item/{id}")]
        public async Task<IActionResult> IncrementDetailItemViews(Guid id, [FromBody] IncrementDetailItemViewsCommand command)
        {
            // The route id replaces any Id sent in the body, so the URL alone decides which detail
            // item is counted.
            command.Id = id;
            var dbset = _dbContext.Set<DetailItemViews>();
            var today = Clock.Today;
            // Operation type is part of the lookup key, so a detail item viewed with two different
            // operation types on one day gets two rows, each counting separately.
            var entityViews = dbset.FirstOrDefault(entityViews => entityViews.DetailItemId == command.Id && entityViews.OperationType == command.OperationType && entityViews.Date == today);

            if (entityViews is null)
            {
                entityViews = new DetailItemViews()
                {
                    Count = 1,
                    Date = today,
                    DetailItemId = command.Id,
                    OperationType = command.OperationType,
                };

                dbset.Add(entityViews);
            }
            else
            {
                entityViews.Count++;
            }

            await _dbContext.SaveChangesAsync();

            return Ok();
        }

        [HttpPut("product-quote/{id}")]
        public async Task<IActionResult> IncrementProductQuoteViews(Guid id)
        {
            var dbset = _dbContext.Set<ProductQuoteViews>();
            var today = Clock.Today;
            var productQuoteViews = dbset.FirstOrDefault(productQuoteViews => productQuoteViews.ProductQuoteId == id && productQuoteViews.Date == today);

            if (productQuoteViews is null)
            {
                productQuoteViews = new ProductQuoteViews()
                {
                    Count = 1,
                    Date = today,
                    ProductQuoteId = id,
                };

                dbset.Add(productQuoteViews);
            }
            else
            {
                productQuoteViews.Count++;
            }

            await _dbContext.SaveChangesAsync();

            return Ok();
        }

        [HttpPut("engineering-proposal/{id}")]
        public async Task<IActionResult> IncrementEngineeringProposalViews(Guid id)
        {
            var dbset = _dbContext.Set<EngineeringProposalViews>();
            var today = Clock.Today;
            var engineeringProposalViews = dbset.FirstOrDefault(engineeringProposalViews => engineeringProposalViews.EngineeringProposalId == id && engineeringProposalViews.Date == today);

            if (engineeringProposalViews is null)
            {
                engineeringProposalViews = new EngineeringProposalViews()
                {
                    Count = 1,
                    Date = today,
                    EngineeringProposalId = id,
                };

                dbset.Add(engineeringProposalViews);
            }
            else
            {
                engineeringProposalViews.Count++;
            }

            await _dbContext.SaveChangesAsync();

            return Ok();
        }
    }
}
