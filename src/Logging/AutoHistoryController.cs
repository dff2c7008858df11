/*
 * Exposes GET api/auto-history to admins. Query-string values bind into a GetAutoHistoryQuery,
 * MediatR sends it to its handler, and the handler's result is returned with status 200.
 */
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.Core.SubDomain.Queries.Logging;

namespace Portals.ObroLin.API.Logging
{
    [Route("api/auto-history")]
    [Authorize]
    public class AutoHistoryController : Controller
    {
        private readonly IMediator _mediator;

        public AutoHistoryController(IMediator mediator)
            => _mediator = mediator;

        /// <summary>
        /// The class-level [Authorize] requires a signed-in user, and this attribute also requires
        /// the admin role.
        /// </summary>
        [HttpGet]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> GetAutoHistory([FromQuery] GetAutoHistoryQuery query)
        {
            var result = await _mediator.Send(query);

            return Ok(result);
        }
    }
}
