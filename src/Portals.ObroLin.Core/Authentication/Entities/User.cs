/*
 * An Identity user with Guid keys, extended with name, title, an optional company, portal flags,
 * an address and its roles.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.ValueObjects;
using Portals.ObroLin.Core.Companies.Entities;

namespace Portals.ObroLin.Core.Authentication.Entities
{
    /// <summary>
    /// UserName is the email.
    /// </summary>
    public class User : IdentityUser<Guid>
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public Guid? CompanyId { get; set; }
        public Company Company { get; set; }
        /// <summary>
        /// Nullable, so a user's enabled state can also be unset, not only true or false.
        /// </summary>
        public bool? IsEnabled { get; set; }
        public bool IsPolicyAgreedOn { get; set; }
        public bool IsInvestor { get; set; }
        public bool IsCompanyAdmin { get; set; }
        public DateTime CreationDate { get; set; }
        public Address Address { get; set; }
        public ICollection<IdentityRole<Guid>> Roles { get; set; }
    }
}
