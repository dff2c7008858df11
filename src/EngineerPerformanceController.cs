/*
 * Serves the engineer performance dashboard through one authenticated GET. It builds the MediatR
 * Get.Query from an organization id and returns the handler's result as 200.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.SubDomain.Queries.Dashboards.EngineerPerformance;

namespace Portals.ObroLin.API
{
    [Route("api/engineer-performance")]
    public class EngineerPerformanceController : Controller
    {
        private readonly IMediator _mediator;

        public EngineerPerformanceController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Authorize]
        public async Task<IActionResult> Get(Guid organizationId)
        {
            var result = await _mediator.Send(new Get.Query(organizationId));

            return Ok(result);
        }
    }
}
