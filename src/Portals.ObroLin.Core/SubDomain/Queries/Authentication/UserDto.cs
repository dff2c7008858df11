/*
 * Full user view, copied field by field from a User entity, with the company flattened to its id
 * and name and the roles reduced to their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.Authentication.Entities;

namespace Portals.ObroLin.Core.SubDomain.Queries.Authentication
{
    public class UserDto
    {
        public Guid Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public Guid? CompanyId { get; set; }
        public string CompanyName { get; set; }
        public bool? IsEnabled { get; set; }
        public bool EmailConfirmed { get; set; }
        public bool IsInvestor { get; set; }
        public bool IsCompanyAdmin { get; set; }
        public bool IsPolicyAgreedOn { get; set; }
        public IList<string> Roles { get; set; }

        /// <summary>
        /// Nullable members pass through as they are: CompanyName is null when Company is null, and
        /// Roles is null (not an empty list) when user.Roles is null. For a user with two roles,
        /// Roles holds the two names in the collection's enumeration order.
        /// </summary>
        public static UserDto FromDomain(User user)
        {
            return new UserDto
            {
                Id = user.Id, Email = user.Email, FirstName = user.FirstName, LastName = user.LastName, Title = user.Title,
                CompanyId = user.CompanyId, CompanyName = user.Company?.Name, IsEnabled = user.IsEnabled, EmailConfirmed = user.EmailConfirmed,
                IsInvestor = user.IsInvestor, IsCompanyAdmin = user.IsCompanyAdmin, IsPolicyAgreedOn = user.IsPolicyAgreedOn,
                Roles = user.Roles?.Select(role => role.Name).ToList()
            };
        }
    }
}
