/*
 * Defines grant types numbered explicitly from 1, so no named value maps to 0.
 */
namespace Portals.ObroLin.API.Authentication.Dtos
{
    public enum GrantType
    {
        Password = 1,
        Token = 2,
        UserImpersonation = 3,
        ExitImpersoation = 4,
    }
}
