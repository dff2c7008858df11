/*
 * Lists, creates and deletes work-in-progress reports under api/wip-report, each action sending a
 * query or command through MediatR and returning what the handler produces as an OK result.
 */
using Portals.ObroLin.Core.SubDomain.Commands.Analytics;
using Portals.ObroLin.Core.SubDomain.Queries.Analytics;
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace Portals.ObroLin.API.Analytics
{
    [Route("api/wip-report")]
    public class WorkInProgressReportController : Controller
    {
        private readonly IMediator _mediator;

        public WorkInProgressReportController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        public async Task<IActionResult> GetAll()
        {
            var results = await _mediator.Send(new GetWorkInProgressReportsQuery());

            return Ok(results);
        }

        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateWorkInProgressReportCommand command)
        {
            var results = await _mediator.Send(command);

            return Ok(results);
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(Guid id)
        {
            // The Guid from the route is wrapped in a delete command; the response carries
            // whatever the delete handler returns.
            var results = await _mediator.Send(new DeleteWorkInProgressReportCommand(id));

            return Ok(results);
        }
    }
}
