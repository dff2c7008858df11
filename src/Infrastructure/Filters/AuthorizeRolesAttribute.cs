/*
 * Lets roles be passed as separate arguments and joins them with commas, so any one listed role
 * authorizes.
 */
using Microsoft.AspNetCore.Authorization;

namespace Portals.ObroLin.API.Infrastructure.Filters 
{
    public class AuthorizeRolesAttribute : AuthorizeAttribute
    {
        public AuthorizeRolesAttribute(params string[] roles)
        {
            Roles = string.Join(",", roles);
        }
    }
}
