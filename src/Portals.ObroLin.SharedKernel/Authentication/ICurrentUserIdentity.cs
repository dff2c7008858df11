namespace Portals.ObroLin.SharedKernel.Authentication
{
    public interface ICurrentUserIdentity
    {
        CurrentUser User { get; }

        bool HasAnyRole(params string[] roles);

        /// <summary>
        /// The request's scheme, host and path base, then the path, then the query's properties.
        /// </summary>
        string GetAbsoluteUrl(string path, object query);
    }

    public class CurrentUser
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string ImpersonatingEmail { get; set; }
        public bool IsAuthenticated { get; set; }
    }
}
