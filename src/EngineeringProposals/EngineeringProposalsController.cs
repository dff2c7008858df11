/*
 * Exposes engineering proposals as thin MediatR dispatch: each action builds or receives a query
 * or command, sends it, and returns the handler's result as 200. Reads, WIP generation and edits
 * need an authenticated user, and status changes need one of two roles through AuthorizeRoles.
 * Create carries no authorization attribute. Both update actions copy the route id into the body
 * command before sending it.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals;
using Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals;

namespace Portals.ObroLin.API.EngineeringProposals
{
    [Route("api/engineering-proposals")]
    [Controller]
    public class EngineeringProposalsController : ControllerBase
    {
        private readonly IMediator _mediator;

        public EngineeringProposalsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Authorize]
        public async Task<IActionResult> GetAll()
        {
            var result = await _mediator.Send(new GetAllEngineeringProposalsQuery());

            return Ok(result);
        }

        [HttpGet("{id}")]
        [Authorize]
        public async Task<IActionResult> GetById(Guid id)
        {
            var result = await _mediator.Send(new GetEngineeringProposalByIdQuery(id));

            return Ok(result);
        }

        [HttpGet("{id}/history")]
        [Authorize]
        public async Task<IActionResult> GetSnapshotsById(Guid id)
        {
            // Fetches a proposal's history through its own query under the /history sub-route,
            // keyed by the same id as GetById.
            var result = await _mediator.Send(new GetEngineeringProposalSnapshotsByIdQuery(id));

            return Ok(result);
        }

        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateEngineeringProposalCommand command)
        {
            var result = await _mediator.Send(command);

            return Ok(result);
        }

        [HttpPost("wip")]
        [Authorize]
        public async Task<IActionResult> GenerateWIP([FromBody] GenerateWIPCommand command)
        {
            var result = await _mediator.Send(command);

            return Ok(result);
        }

        [HttpPut("{id}")]
        [Authorize]
        public async Task<IActionResult> Update(Guid id, [FromBody] UpdateEngineeringProposalCommand command)
        {
            command.Id = id;
            var result = await _mediator.Send(command);

            return Ok(result);
        }

        [HttpPut("{id}/status")]
        [AuthorizeRoles("admin", "product-lead-manager")]
        public async Task<IActionResult> UpdateStatus(Guid id, [FromBody] UpdateEngineeringProposalStatusCommand command)
        {
            // The route id overrides any Id in the body, so the status change always applies to
            // the proposal named in the URL.
            command.Id = id;
            var result = await _mediator.Send(command);

            return Ok(result);
        }
    }
}
