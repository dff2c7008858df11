using System;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public static class ProjectCalculationUserExtensions
    {
        /// <summary>
        /// No input: no party. Another user or email: the input, a new party. The same party: its details updated.
        /// </summary>
        public static T Update<T>(this T current, T input, out bool hasNewUser) where T : ProjectCalculationUser
        {
            hasNewUser = input != null && (current == null || (input.UserId.HasValue
                ? input.UserId != current.UserId
                : !string.Equals(input.Email, current.Email, StringComparison.OrdinalIgnoreCase)));
            if (input == null || hasNewUser)
            {
                return input;
            }

            current.Email = input.Email;
            current.FirstName = input.FirstName;
            current.LastName = input.LastName;
            current.CompanyName = input.CompanyName;
            return current;
        }
    }
}
