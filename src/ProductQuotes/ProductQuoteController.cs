/*
 * Maps api/product-quotes onto MediatR. Listing, creating, editing and changing the status of
 * quotes each send one query or command and return the handler's result with status 200.
 * Authorization is set per action rather than on the class, so each action carries only the
 * attributes shown on it.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.Core.SubDomain.Commands.ProductQuotes;
using Portals.ObroLin.Core.SubDomain.Queries.ProductQuotes;
using Microsoft.AspNetCore.Mvc;

namespace Portals.ObroLin.API.ProductQuotes
{
    [Route("api/product-quotes")]
    [Controller]
    public class ProductQuoteController : ControllerBase
    {
        private readonly IMediator _mediator;

        public ProductQuoteController(IMediator mediator)
            => _mediator = mediator;

        [HttpGet]
        [Authorize]
        public async Task<IActionResult> GetAll()
        {
            var result = await _mediator.Send(new GetProductQuotesQuery());

            return Ok(result);
        }
        
        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateProductQuoteCommand command)
        {
            var result = await _mediator.Send(command);

            return Ok(result);
        }
        
        [HttpPut("{id}")]
        [Authorize]
        public async Task<IActionResult> Update(Guid id, [FromBody] UpdateProductQuoteCommand command)
        {
            // The route id overwrites any Id sent in the body, so the URL decides which quote is
            // changed.
            command.Id = id;
            
            var result = await _mediator.Send(command);

            return Ok(result);
        }
        
        [HttpPut("{id}/status")]
        [AuthorizeRoles("admin", "product-lead-manager")]
        public async Task<IActionResult> UpdateStatus(Guid id, [FromBody] UpdateProductQuoteStatusCommand command)
        {
            // As in Update, the route id takes precedence over any Id in the body.
            command.Id = id;
            
            var result = await _mediator.Send(command);

            return Ok(result);
        }
    }
}
