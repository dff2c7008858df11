/*
 * Holds the old password and a new password entered twice.
 */
namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class ChangePasswordInput
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmNewPassword { get; set; }
    }
}
