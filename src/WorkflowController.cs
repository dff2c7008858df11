/*
 * Lists workflow statuses through one GET that dispatches GetStatuses via MediatR. MVC serializes
 * the returned EPStatus sequence directly, so the class needs no controller base type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.Core.SubDomain.Queries.Shared;

namespace Portals.ObroLin.API
{
    [Route("api/workflow")]
    [ApiController]
    public class WorkflowController
    {
        private readonly IMediator _mediator;

        public WorkflowController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet("statuses")]
        public async Task<IEnumerable<EPStatus>> LoadStatus()
        {
            return await _mediator.Send(new GetStatuses());
        }
    }
}
