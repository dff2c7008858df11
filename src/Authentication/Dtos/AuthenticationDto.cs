/*
 * Carries a sign-in request and validates it by grant type. Password grants must supply an email
 * and a password. Token grants are accepted only when the current session already has an
 * authenticated user.
 */
using System;
using FluentValidation;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class AuthenticationDto
    {
        public GrantType GrantType { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
        public Guid ImpersonatedUserId { get; set; }
        public string ImperosnatingEmail { get; set; }
        public bool? IsActivated { get; set; }
    }

    public class AuthenticationDtoValidator: AbstractValidator<AuthenticationDto>
    {
        public AuthenticationDtoValidator(ICurrentUserIdentity userSession)
        {
            RuleFor(_ => _.GrantType).IsInEnum();
            // The lambda ignores both the model and the value. It passes only when the injected
            // session reports an authenticated user, and the When clause limits it to Token
            // grants.
            RuleFor(_ => _.GrantType).Must((model, value) => userSession.User.IsAuthenticated).When(model => model.GrantType == GrantType.Token);
            RuleFor(_ => _.Email).NotEmpty().When(model => model.GrantType == GrantType.Password);
            RuleFor(_ => _.Password).NotEmpty().When(model => model.GrantType == GrantType.Password);
        }
    }
}
