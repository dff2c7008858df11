/*
 * Describes a person assigned to a project. Two factories build the assignee either as a link to
 * an existing user through UserId, or from typed-in contact details with UserId left null.
 */
using System;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Projects
{
    /// <summary>
    /// Either an existing user (UserId) or a person given by their details.
    /// </summary>
    public class ProjectAssignee : Entity
    {
        /// <summary>
        /// Neither factory sets this, so it stays Guid.Empty until it is set after construction.
        /// </summary>
        public Guid ProjectId { get; set; }
        public Guid? UserId { get; set; }
        public User User { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// Only Id and UserId are set, so every contact field stays null and the details come from
        /// the linked User.
        /// </summary>
        public static ProjectAssignee ForExistingUser(Guid id, Guid userId)
        {
            return new ProjectAssignee {Id = id, UserId = userId};
        }

        /// <summary>
        /// UserId stays null here, which is what marks the assignee as not yet linked to a user.
        /// </summary>
        public static ProjectAssignee ForNewUser(Guid id, string firstName, string lastName, string email, string companyName, string phone)
        {
            return new ProjectAssignee {Id = id, FirstName = firstName, LastName = lastName, Email = email, CompanyName = companyName, Phone = phone};
        }
    }
}
