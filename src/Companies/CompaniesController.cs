/*
 * Exposes company CRUD over HTTP by wrapping each request in a MediatR command or query and
 * returning the handler's result. Create, update and delete need the admin role, while both reads
 * have no role attribute here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Portals.ObroLin.Core.Companies.Entities;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.Core.SubDomain.Commands.Companies;
using Portals.ObroLin.Core.SubDomain.Queries.Companies;
using Portals.ObroLin.SharedKernel.Domain.CQRS;

namespace Portals.ObroLin.API.Companies
{
    [Route("api/companies")]
    public class CompaniesController:Controller
    {
        private readonly IMediator _mediator;

        public CompaniesController(IMediator mediator)
        {
            _mediator = mediator;
        }
        [HttpPost]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> Create([FromBody] AddCompanyCommand model)
        {
         
            await _mediator.Send(model);
            // Returns the command that was sent, not a result from the handler.
            return Ok(model);
        }
        [HttpPut("{id}")]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> Update(Guid id, [FromBody]EditCompanyCommand command)
        {
            // The route id overwrites any Id in the body, so the URL decides which company is
            // edited.
            command.Id = id;
            var result =await _mediator.Send(command);
            return Ok(result);
        }
        [HttpGet]
        public async Task<IActionResult> GetAll([FromQuery] CompanyType type,[FromQuery]string term=null)
        {
            var result= await _mediator.Send(new GetAllCompaniesQuery(type,term));
            return Ok(result);
        }
        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(Guid id)
        {
            var result = await _mediator.Send(new GetCompanyQuery(id));
            return Ok(result);
        }
        [HttpDelete("{id}")]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> Delete(Guid id)
        {
            var result = await _mediator.Send(new DeleteCompanyCommand(id));
            if (result.IsFailure)
            {
                // Each error goes into ModelState under an empty key as a model-level error, and
                // the failed result is returned with status 422.
                result.Errors.ToList().ForEach(e => ModelState.AddModelError("", e));
                return UnprocessableEntity(result);
            }
            return Ok(result);
        }
    }
}
