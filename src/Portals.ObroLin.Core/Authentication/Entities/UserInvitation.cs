using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Authentication.Entities
{
    /// <summary>
    /// What the auth/complete-registration/{token} link carries; a new invitation gets its own random Token.
    /// </summary>
    public class UserInvitation : Entity
    {
        public string Token { get; set; } = Guid.NewGuid().ToString("N");
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public Guid? UserId { get; set; }
        public User User { get; set; }
    }
}
