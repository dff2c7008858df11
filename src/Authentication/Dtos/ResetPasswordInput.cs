/*
 * Carries a password-reset request and validates it: email, token and new password must be
 * present, and the confirmation must match.
 */
using FluentValidation;

namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class ResetPasswordInput
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmNewPassword { get; set; }
    }

    public class ResetPasswordInputValidator: AbstractValidator<ResetPasswordInput>
    {
        public ResetPasswordInputValidator()
        {
            RuleFor(model => model.Email).NotEmpty();
            RuleFor(model => model.Token).NotEmpty();
            RuleFor(model => model.NewPassword).NotEmpty();
            // Equal compares against NewPassword, so "abc1" confirmed as "abc2" fails. An empty
            // NewPassword is already caught by the rule above.
            RuleFor(model => model.ConfirmNewPassword).Equal(model => model.NewPassword);
        }
    }
}
