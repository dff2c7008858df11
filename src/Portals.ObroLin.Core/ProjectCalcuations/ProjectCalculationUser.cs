using Portals.ObroLin.Core.Authentication.Entities;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    /// <summary>
    /// A party of a calculation: an existing user (UserId) or, without one, an invitation by its Token.
    /// </summary>
    public abstract class ProjectCalculationUser : UserInvitation
    {
    }
}
