/*
 * Small user summary shape, filled either from a User entity or from a pending invitation, so
 * callers can handle both the same way.
 */
using System;
using Portals.ObroLin.Core.Authentication.Entities;

namespace Portals.ObroLin.Core.SubDomain.Queries.Authentication
{
    public class MiniUserDto
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }

        /// <summary>
        /// CompanyName is null whenever user.Company is null.
        /// </summary>
        public static MiniUserDto FromDomain(User user)
        {
            return new MiniUserDto {Id = user.Id, FirstName = user.FirstName, LastName = user.LastName, Email = user.Email, CompanyName = user.Company?.Name};
        }

        public static MiniUserDto FromUserInvitation(UserInvitation invitation)
        {
            // Id is the invited user's id when the invitation carries one, otherwise the
            // invitation's own id. For example, a UserId of null yields invitation.Id.
            return new MiniUserDto
            {
                Id = invitation.UserId ?? invitation.Id, FirstName = invitation.FirstName, LastName = invitation.LastName,
                Email = invitation.Email, CompanyName = invitation.CompanyName
            };
        }
    }
}
