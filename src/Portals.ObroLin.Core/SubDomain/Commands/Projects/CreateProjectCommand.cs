/*
 * Creates a project and returns its Id. The project holds contact fields, up to three embed codes,
 * a value, an optional owning user and any number of further assignees. The handler converts each
 * assignee DTO into a ProjectAssignee and stamps CreationDate from Clock.Now. It then hands every
 * value to Project.UpdateValues before adding and saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Core.SubDomain.Queries.Projects;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Projects
{
    public class CreateProjectCommand : IRequest<Guid>
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string ProjectName { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Free text, not the EPStatus enum used by quotes and proposals.
        /// </summary>
        public string Status { get; set; }
        public string IframeCode1 { get; set; }
        public string IframeCode2 { get; set; }
        public string IframeCode3 { get; set; }
        public decimal Value { get; set; }
        public string PanelTicketDirectoryIFrame { get; set; }
        public Guid? UserId { get; set; }
        /// <summary>
        /// Defaults to an empty list, so a body without this field gives a project with no further
        /// assignees.
        /// </summary>
        public List<ProjectAssigneeDto> OtherAssignees { get; set; } = new List<ProjectAssigneeDto>();
    }

    public class CreateProjectCommandHandler : IRequestHandler<CreateProjectCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public CreateProjectCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(CreateProjectCommand c, CancellationToken cancellationToken)
        {
            // An assignee with a UserId is linked to that existing user, and its contact fields
            // are not passed on. One without a UserId is built from FirstName, LastName, Email,
            // CompanyName and Phone. ToArray runs the mapping once, before the user lookup.
            var otherAssignees = c.OtherAssignees.Select(assignee => assignee.UserId.HasValue
                ? ProjectAssignee.ForExistingUser(assignee.Id, assignee.UserId.Value)
                : ProjectAssignee.ForNewUser(assignee.Id, assignee.FirstName, assignee.LastName, assignee.Email, assignee.CompanyName, assignee.Phone)).ToArray();
            var project = new Project {CreationDate = Clock.Now};
            // The owning user is looked up by UserId through FindAsync and passed to UpdateValues
            // as an entity rather than an id.
            project.UpdateValues(c.FirstName, c.LastName, c.Email, c.CompanyName, c.ProjectName, c.Phone, c.Status, c.IframeCode1, c.IframeCode2, c.IframeCode3,
                c.Value, c.PanelTicketDirectoryIFrame, await _context.Users.FindAsync(c.UserId), otherAssignees);
            _context.Projects.Add(project);
            await _context.SaveChangesAsync();
            return project.Id;
        }
    }
}
