/*
 * Flat read model of a project for the API. FromDomain copies the scalar fields one to one and
 * converts the two assignment navigations: the main assignee becomes a MiniUserDto, and every
 * other assignee goes through ProjectAssigneeDto.FromDomain, where a linked user's details take
 * precedence over the stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Core.SubDomain.Queries.Authentication;

namespace Portals.ObroLin.Core.SubDomain.Queries.Projects
{
    public class ProjectDto
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string ProjectName { get; set; }
        public string Phone { get; set; }
        public string Status { get; set; }
        public string IframeCode1 { get; set; }
        public string IframeCode2 { get; set; }
        public string IframeCode3 { get; set; }
        public decimal Value { get; set; }
        public string PanelTicketDirectoryIFrame { get; set; }
        public DateTime CreationDate { get; set; }
        public MiniUserDto AssignedTo { get; set; }
        /// <summary>
        /// An empty list, not null, when the project has no other assignees.
        /// </summary>
        public List<ProjectAssigneeDto> OtherAssignees { get; set; }

        /// <summary>
        /// Needs OtherAssignees loaded and non-null, as Select throws on null; ObroLinDbContext
        /// auto-includes it, AssignedTo and each assignee's User.
        /// </summary>
        public static ProjectDto FromDomain(Project project)
        {
            // An unassigned project keeps AssignedTo null instead of being mapped.
            return new ProjectDto
            {
                Id = project.Id, FirstName = project.FirstName, LastName = project.LastName, Email = project.Email, CompanyName = project.CompanyName,
                ProjectName = project.ProjectName, Phone = project.Phone, Status = project.Status, IframeCode1 = project.IframeCode1,
                IframeCode2 = project.IframeCode2, IframeCode3 = project.IframeCode3, Value = project.Value,
                PanelTicketDirectoryIFrame = project.PanelTicketDirectoryIFrame, CreationDate = project.CreationDate,
                AssignedTo = project.AssignedTo == null ? null : MiniUserDto.FromDomain(project.AssignedTo),
                OtherAssignees = project.OtherAssignees.Select(ProjectAssigneeDto.FromDomain).ToList()
            };
        }
    }
}
