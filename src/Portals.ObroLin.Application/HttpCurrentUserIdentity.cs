/*
 * Reads the signed-in user of the current HTTP request through IHttpContextAccessor. Its claims
 * become a CurrentUser, roles are tested on the principal, and absolute URLs are built from the
 * request's scheme, host and base path.
 */
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.Application
{
    public class HttpCurrentUserIdentity : ICurrentUserIdentity
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public HttpCurrentUserIdentity(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        private ClaimsPrincipal Principal => _httpContextAccessor.HttpContext?.User;

        /// <summary>
        /// Built anew on each read. Outside a request, or when a claim is absent, the matching
        /// string is null and IsAuthenticated is false.
        /// </summary>
        public CurrentUser User => new CurrentUser
        {
            Id = Principal?.FindFirst("user_id")?.Value,
            Email = Principal?.FindFirst(ClaimTypes.Email)?.Value,
            ImpersonatingEmail = Principal?.FindFirst("impersonating_email")?.Value,
            IsAuthenticated = Principal?.Identity?.IsAuthenticated == true
        };

        public bool HasAnyRole(params string[] roles)
        {
            // True when the principal has at least one of the roles. An empty list, or no request,
            // gives false.
            return roles.Any(role => Principal?.IsInRole(role) == true);
        }

        public string GetAbsoluteUrl(string path, object query)
        {
            // Needs a current request. Path is joined after a slash, so pass it without a leading
            // one. Each public property of query becomes name=escaped value, e.g. new { page = 2,
            // q = "a b" } gives ?page=2&q=a%20b. A null property gives an empty value, a null
            // query adds no "?", and an object with no properties leaves a bare "?".
            var request = _httpContextAccessor.HttpContext.Request;
            var url = $"{request.Scheme}://{request.Host}{request.PathBase}/{path}";
            var parameters = query?.GetType().GetProperties()
                .Select(p => $"{p.Name}={System.Uri.EscapeDataString(p.GetValue(query)?.ToString() ?? string.Empty)}");
            return parameters == null ? url : url + "?" + string.Join("&", parameters);
        }
    }
}
