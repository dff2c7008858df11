/*
 * Lists products at GET api/products. The optional categoryId query value becomes the query's
 * CategoryId, and the handler's result is returned with status 200.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.SubDomain.Queries.Products;
using Microsoft.AspNetCore.Mvc;

namespace Portals.ObroLin.API.Products
{
    [Route("api/products")]
    [Controller]
    public class ProductsController : ControllerBase
    {
        private readonly IMediator _mediator;

        public ProductsController(IMediator mediator)
            => _mediator = mediator;

        [HttpGet]
        public async Task<IActionResult> GetAll([FromQuery] Guid? categoryId = null)
        {
            // An absent categoryId leaves CategoryId null, and its meaning is left to the handler.
            var result = await _mediator.Send(new GetProductsQuery { CategoryId = categoryId });

            return Ok(result);
        }
    }
}
