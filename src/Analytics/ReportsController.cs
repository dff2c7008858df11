/*
 * Serves analytics reports under api/reports: listing, creating and deleting each go through
 * MediatR, with the controller only building or forwarding the request object and wrapping the
 * handler's reply in an OK result.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.SubDomain.Commands.Analytics;
using Portals.ObroLin.Core.SubDomain.Queries.Analytics;

namespace Portals.ObroLin.API.Analytics
{
    [Route("api/reports")]
    public class ReportsController : Controller
    {
        private readonly IMediator _mediator;

        public ReportsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        public async Task<IActionResult> GetAll()
        {
            var results = await _mediator.Send(new GetAnalyticsReports());

            return Ok(results);
        }

        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateReportCommand command)
        {
            // The bound body is passed to the mediator unchanged as the create request.
            var results = await _mediator.Send(command);

            return Ok(results);
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(Guid id)
        {
            var results = await _mediator.Send(new DeleteReportCommand(id));

            return Ok(results);
        }
    }
}
