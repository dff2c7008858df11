/*
 * Lists product categories at GET api/product-categories. The optional categoryId query value is
 * passed to MediatR as the parent category, and the result is returned with status 200.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.SubDomain.Queries.Products;
using Microsoft.AspNetCore.Mvc;

namespace Portals.ObroLin.API.Products
{
    [Route("api/product-categories")]
    [Controller]
    public class CategoriesController : ControllerBase
    {
        private readonly IMediator _mediator;

        public CategoriesController(IMediator mediator)
            => _mediator = mediator;

        [HttpGet]
        public async Task<IActionResult> GetAll([FromQuery]Guid? categoryId = null)
        {
            // Without the query parameter, ParentCategoryId is null, and the query handler decides
            // what that selects.
            var result = await _mediator.Send(new GetProductCategoriesQuery { ParentCategoryId = categoryId});

            return Ok(result);
        }
    }
}
