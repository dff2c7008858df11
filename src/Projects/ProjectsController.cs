/*
 * Exposes project operations over HTTP under api/projects, and Authorize on the class requires an
 * authenticated caller for every action. Listing, fetching, creating and deleting are sent through
 * MediatR as queries and commands, with their results returned as 200 OK. Update works directly on
 * the EF Core context instead: it builds assignee objects from the request, loads the tracked
 * project with its assignees, applies the values and saves.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Core.SubDomain.Commands.Projects;
using Portals.ObroLin.Core.SubDomain.Queries.Projects;
using Portals.ObroLin.Infrastructure.EntityFramework;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Portals.ObroLin.API.Projects
{
    [Controller]
    [Authorize]
    [Route("api/projects")]
    public class ProjectsController : ControllerBase
    {
        private readonly IMediator _mediator;
        private readonly ObroLinDbContext context;

        public ProjectsController(IMediator mediator, ObroLinDbContext context)
        {
            _mediator = mediator;
            this.context = context;
        }

        [HttpGet]
        public async Task<IActionResult> GetAll()
        {
            var query = new GetAllProjectsQuery();
            var result = await _mediator.Send(query);

            return Ok(result);
        }

        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(Guid id)
        {
            var query = new GetProjectByIdQuery(id);
            var result = await _mediator.Send(query);

            return Ok(result);
        }

        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateProjectCommand command)
        {
            var result = await _mediator.Send(command);

            return Ok(result);
        }

        [HttpPut("{id}")]
        public async Task<IActionResult> Update(Guid id, [FromBody] UpdateProjectCommand c)
        {
            // The route id overwrites any Id sent in the body, so the URL alone decides which
            // project is updated.
            c.Id = id;

            // An assignee with a UserId is linked to that existing user; otherwise one is
            // described from the contact fields. ToArray runs the projection now, before any
            // database lookup. A null OtherAssignees makes Select throw ArgumentNullException.
            var otherAssignees = c.OtherAssignees.Select(ass =>
            {
                if (ass.UserId.HasValue)
                {
                    return ProjectAssignee.ForExistingUser(ass.Id, ass.UserId.Value);
                }

                return ProjectAssignee.ForNewUser(ass.Id, ass.FirstName, ass.LastName, ass.Email, ass.CompanyName, ass.Phone);
            }).ToArray();

            // Include loads AssignedTo and OtherAssignees so that UpdateValues acts on the
            // project's current assignees rather than on navigations that were never loaded.
            var project = await context.Projects.Include(p => p.AssignedTo).Include(p => p.OtherAssignees).FirstOrDefaultAsync(p => p.Id == c.Id);
            if (project == null)
            {
                return NotFound();
            }

            // FindAsync returns null when no user matches, and that null is passed to UpdateValues
            // unchanged.
            var user = await context.Users.FindAsync(c.UserId);

            project.UpdateValues(c.FirstName, c.LastName, c.Email, c.CompanyName, c.ProjectName, c.Phone, c.Status, c.IframeCode1, c.IframeCode2, c.IframeCode3, c.Value, c.PanelTicketDirectoryIFrame, user, otherAssignees);

            // A single SaveChangesAsync persists every change tracked on the loaded project, after
            // which the action returns 200 with no body.
            await context.SaveChangesAsync();

            return Ok();
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(Guid id)
        {
            var command = new DeleteProjectCommand(id);
            var result = await _mediator.Send(command);

            return Ok(result);
        }
    }
}
