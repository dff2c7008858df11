/*
 * Exposes GET api/logs to admin users. It takes no input, sends a fresh GetTodayLogsQuery through
 * MediatR and returns the handler's result with status 200.
 */
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.Core.SubDomain.Queries.Logging;

namespace Portals.ObroLin.API.Logging
{
    [Route("api/logs")]
    [Authorize]
    public class LogsController : Controller
    {
        private readonly IMediator _mediator;

        public LogsController(IMediator mediator)
            => _mediator = mediator;

        /// <summary>
        /// Both the class-level [Authorize] and this role check must pass.
        /// </summary>
        [HttpGet]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> GetLogs()
        {
            var result = await _mediator.Send(new GetTodayLogsQuery());

            return Ok(result);
        }
    }
}
