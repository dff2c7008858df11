/*
 * Exposes category reads and writes over HTTP by turning each request into a MediatR query or
 * command and returning the outcome as 200. Listing is open to anyone, while create, update and
 * delete require an authenticated caller.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.SubDomain.Commands.Library;
using Portals.ObroLin.Core.SubDomain.Queries.Library;

namespace Portals.ObroLin.API.DetailLibrary
{
    [Route("api/categories")]
    public class CategoryController : Controller
    {
        /// <summary>
        /// Every action dispatches through this injected mediator, so no category logic lives in
        /// the controller.
        /// </summary>
        private readonly IMediator _mediator;

        public CategoryController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        public async Task<IActionResult> GetAll()
        {
            var query = new GetAllCategoriesQuery();
            var result = await _mediator.Send(query);

            return this.Ok(result);
        }

        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Create([FromBody] AddCategoryCommand model)
        {
            await _mediator.Send(model);
            // Returns the bound request body, because the handler's result from Send is discarded
            // here.
            return this.Ok(model);
        }

        [HttpPut("{id}")]
        [Authorize]
        public async Task<IActionResult> Update(Guid id, [FromBody] EditCategoryCommand command)
        {
            // The route id overwrites any Id sent in the body, so the URL decides which category
            // is edited.
            command.Id = id;
            await _mediator.Send(command);
            return this.Ok();

        }

        [HttpDelete("{id}")]
        [Authorize]
        public async Task<IActionResult> Delete(Guid id)
        {
            var command = new DeleteCategoryCommand(id);
            await _mediator.Send(command);
            return this.Ok();
        }

    }
}
