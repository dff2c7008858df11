using System;
using Portals.ObroLin.Core.Projects;

namespace Portals.ObroLin.Core.SubDomain.Queries.Projects
{
    /// <summary>
    /// An assignee as sent (UserId for an existing user, the details otherwise; Id empty for a new one) and as shown.
    /// </summary>
    public class ProjectAssigneeDto
    {
        public Guid Id { get; set; }
        public Guid? UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }

        public static ProjectAssigneeDto FromDomain(ProjectAssignee assignee)
        {
            var user = assignee.User;
            return new ProjectAssigneeDto
            {
                Id = assignee.Id, UserId = assignee.UserId, FirstName = user?.FirstName ?? assignee.FirstName, LastName = user?.LastName ?? assignee.LastName,
                Email = user?.Email ?? assignee.Email, CompanyName = user?.Company?.Name ?? assignee.CompanyName, Phone = user?.PhoneNumber ?? assignee.Phone
            };
        }
    }
}
