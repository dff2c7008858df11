/*
 * Validates registration input with FluentValidation. First and last names must be non-empty, and
 * the email must not already belong to a user found through the Identity user manager. The
 * recaptcha and agreement rules apply only when the current session is not authenticated. A plain
 * DTO carrying names and passwords for updates is also declared.
 */
using System.Threading;
using System.Threading.Tasks;
using FluentValidation;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class UserForRegistrationValidator : AbstractValidator<UserForRegistration>
    {
        private readonly UserManager<User> _userManager;
        private readonly ICurrentUserIdentity _userSession;

        public UserForRegistrationValidator(UserManager<User> userManager, ICurrentUserIdentity userSession)
        {
            _userManager = userManager;
            _userSession = userSession;
            // Stops each rule chain at its first failing validator, so one property reports at
            // most one error.
            CascadeMode = CascadeMode.StopOnFirstFailure;

            AddRules();
        }

        private void AddRules()
        {
            RuleFor(_ => _.FirstName).NotEmpty();
            RuleFor(_ => _.LastName).NotEmpty();
            // This rule is asynchronous, so callers must use ValidateAsync; synchronous Validate
            // fails on MustAsync rules.
            RuleFor(_ => _.Email).MustAsync(NotExistingMail);
            RuleFor(_ => _.RecaptchaResponse).MustAsync(ValidateRecaptcha).When(user => !_userSession.User.IsAuthenticated);
            // Unless on IsAuthenticated is the same condition as the When above, so an anonymous
            // registration must send Agree as true.
            RuleFor(_ => _.Agree).Must(value => value).Unless(user => _userSession.User.IsAuthenticated);
        }

        private async Task<bool> NotExistingMail(string email, CancellationToken cancellationToken)
        {
            var user = await _userManager.FindByEmailAsync(email);
            // Passes only when no existing user has this email, so a duplicate registration fails
            // here.
            return user == null;
        }

        private async Task<bool> ValidateRecaptcha(string recaptcha, CancellationToken cancellationToken)
        {
            return await Task.FromResult(true);
        }
    }

    public class UserForUpdateDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string OldPassword { get; set; }
    }
}
