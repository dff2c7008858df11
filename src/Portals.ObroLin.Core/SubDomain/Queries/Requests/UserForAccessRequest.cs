/*
 * Copies a user's id, email and names into a small object whose ToString writes them as one line
 * for the log.
 */
using System;
using Portals.ObroLin.Core.Authentication.Entities;

namespace Portals.ObroLin.Core.SubDomain.Queries.Requests
{
    /// <summary>
    /// What the sign-in log line shows of a user.
    /// </summary>
    public class UserForAccessRequest
    {
        public Guid Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public static UserForAccessRequest FromDomain(User user)
        {
            return new UserForAccessRequest {Id = user.Id, Email = user.Email, FirstName = user.FirstName, LastName = user.LastName};
        }

        public override string ToString() => $"{FirstName} {LastName} <{Email}> ({Id})";
    }
}
