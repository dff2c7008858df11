/*
 * Issues signed JWT access tokens for four grant types and records a user's policy agreement.
 * GetToken picks a path by grant type, finds the target user through the ASP.NET Identity user
 * manager, and hands it to GetTokenForUser. GetTokenForUser builds the claims through GetClaims
 * and GetUserRoles, then signs the token. Impersonation is carried in an impersonating_email
 * claim. That claim holds the admin's email while impersonating and is empty otherwise, so a later
 * Token or ExitImpersoation grant can keep or undo the impersonation. Any grant whose checks fail
 * ends in 401.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Portals.ObroLin.API.Authentication.Dtos;
using Portals.ObroLin.API.Infrastructure;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Core.SubDomain.Queries.Requests;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.API.Authentication
{
    [Route("api/Token")]
    public class TokenController : Controller
    {
        private readonly UserManager<User> _userManager;
        /// <summary>
        /// Identity of the caller of the current request; the Token, impersonation and policy paths
        /// rely on it rather than on the request body.
        /// </summary>
        private readonly ICurrentUserIdentity _currentUserIdentity;
        /// <summary>
        /// Supplies the JWT issuer, audience and signing key, plus the normal and extended token
        /// lifetimes.
        /// </summary>
        private readonly AuthenticationConfig _config;
        private readonly ILogger<TokenController> _logger;

        public TokenController(UserManager<User> userManager, ICurrentUserIdentity userSession, AuthenticationConfig config, ILogger<TokenController> logger)
        {
            _userManager = userManager;
            _currentUserIdentity = userSession;
            _config = config;
            _logger = logger;
        }

        [HttpPost]
        public async Task<IActionResult> GetToken([FromBody] AuthenticationDto model)
        {
            // Each case either returns a result or breaks out to the shared Unauthorized response
            // at the end, so a bad grant reports no more detail than 401.
            switch (model.GrantType)
            {
                case GrantType.Password:
                    var user = await GetUserByEmailAsync(model.Email);
                    // Only an IsEnabled of false rejects the user. The password is checked before
                    // email confirmation, so the emailNotConfirmed hint is shown only to callers
                    // who gave the right password.
                    if (user != null && user.IsEnabled != false && await _userManager.CheckPasswordAsync(user,
                            model.Password))
                    {
                        if (!await _userManager.IsEmailConfirmedAsync(user))
                        {
                            return BadRequest(new {emailNotConfirmed = true});
                        }

                        var result = await GetTokenForUser(user, model.RememberMe);
                        _logger.LogInformation("Created token for user {user} granted by password", UserForAccessRequest.FromDomain(user));
                        return Ok(result);
                    }

                    break;

                case GrantType.Token:

                    // Re-issues a token for the already authenticated caller and keeps any
                    // impersonation alive by passing on the existing impersonating email.
                    if (_currentUserIdentity.User.IsAuthenticated)
                    {
                        user = await GetUserByEmailAsync(_currentUserIdentity.User.Email);
                        if (user != null)
                        {
                            var result = await GetTokenForUser(user, model.RememberMe, _currentUserIdentity.User.ImpersonatingEmail);
                            _logger.LogInformation("Created token for user {user} granted by token", UserForAccessRequest.FromDomain(user));
                            return Ok(result);
                        }
                    }

                    break;
                case GrantType.UserImpersonation:
                    // Only an admin may impersonate. The new token belongs to the target user, but
                    // it records the admin's email so that ExitImpersoation can find the admin
                    // again.
                    if (_currentUserIdentity.User.IsAuthenticated && _currentUserIdentity.HasAnyRole("admin"))
                    {
                        var impersonateUser = await _userManager.FindByIdAsync(model.ImpersonatedUserId.ToString());
                        if (impersonateUser==null)
                        {
                            return NotFound();
                        }
                        var result = await GetTokenForUser(impersonateUser, model.RememberMe, _currentUserIdentity.User.Email);

                    
                        _logger.LogInformation("Created token for user {user} granted by UserImpersonation", impersonateUser);
                        return Ok(result);
                    }
                    break;
                case GrantType.ExitImpersoation:
                    if (_currentUserIdentity.User.IsAuthenticated)
                    {
                        // The impersonating_email claim of the current token names the admin who
                        // started the impersonation, so that user gets the new token.
                        var originalUser = await _userManager.FindByEmailAsync(_currentUserIdentity.User.ImpersonatingEmail);
                        if (originalUser == null)
                        {
                            return NotFound();
                        }

                        // Passing an empty email ends the impersonation, so the new token has
                        // is_impersonate false.
                        var result = await GetTokenForUser(originalUser, model.RememberMe, string.Empty);
                        _logger.LogInformation("Created token for user {user} granted by UserImpersonation", originalUser);
                        return Ok(result);
                    }

                    break;
            }
            return Unauthorized();
        }

        [HttpPost("policy-agreement")]
        public async Task<IActionResult> AgreeOnPolicy()
        {
            // Only the stored flag changes here. The has_policy claim in tokens already issued
            // keeps its old value until a new token is issued, for example through the Token
            // grant.
            var user = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            user.IsPolicyAgreedOn = true;
            await _userManager.UpdateAsync(user);
            return Ok();
        }
        private Task<User> GetUserByEmailAsync(string email)
        {
            return _userManager.FindByEmailAsync(email);
        }

        private async Task<object> GetTokenForUser(User user, bool extendExpiryDate,string impersonatingEmail="")
        {
            var issuer = _config.Jwt.Issuer;
            var audience = _config.Jwt.Audience;

            // RememberMe picks the lifetime. With true, the token expires TokenExtendedExpiryTime
            // after now (UTC); otherwise it expires after TokenExpiryTime.
            var expiryTime = extendExpiryDate ? _config.TokenExtendedExpiryTime : _config.TokenExpiryTime;

            var claims = await GetClaims(user,impersonatingEmail);

            var token = new JwtSecurityToken(issuer, audience, claims,
                expires: DateTime.UtcNow + expiryTime,
                signingCredentials: new SigningCredentials(_config.Jwt.GetSecurityKey(), SecurityAlgorithms.HmacSha256));

            // token_expiry comes from the token's own expiry, so the client sees the same time
            // that validation will enforce.
            return new
            {
                access_token = new JwtSecurityTokenHandler().WriteToken(token),
                token_expiry = token.ValidTo,
                extend = extendExpiryDate,
                is_impersonate= !string.IsNullOrEmpty(impersonatingEmail)
            };
        }

        private async Task<IReadOnlyCollection<Claim>> GetClaims(User user,string impersonatingEmail)
        {
            var result=new List<Claim>
             
            {
                new Claim("user_id", user.Id.ToString()),
                new Claim(ClaimTypes.Email, user.Email),
                new Claim(ClaimTypes.Name, user.UserName),
                new Claim(ClaimTypes.GivenName, user.FirstName),
                new Claim(ClaimTypes.Surname, user.LastName),
                new Claim("user_company", user.Company?.Id.ToString() ?? string.Empty),
                new Claim("has_policy", user.IsPolicyAgreedOn.ToString())
            };

            // Added on every token, empty when the user is not being impersonated, so readers can
            // check the claim without testing whether it exists.
            result.Add(new Claim("impersonating_email",impersonatingEmail));
            var roles = await GetUserRoles(user);
            result.AddRange(roles.Select(role => new Claim(ClaimTypes.Role, role)));
            return result;
        }

        private async Task<IList<string>> GetUserRoles(User user)
        {
            // Stored Identity roles come first, then roles derived from user fields. For example,
            // an "admin" user in a Client company who is an investor gets admin, client and
            // investor.
            var roles = await _userManager.GetRolesAsync(user);
            if (user.Company != null)
            {
                // A company type without a case here adds no role.
                switch (user.Company.CompanyType)
                {
                   
                    case CompanyType.Client:
                        roles.Add("client");
                        break;
                    case CompanyType.Affiliate:
                        roles.Add("affiliate");
                        break;
                    
                    case CompanyType.EngineeringPartner:
                        roles.Add("engineering-partner");
                        break;
                }
            }

            if (user.IsInvestor)
            {
                roles.Add("investor");
            }

            if (user.IsCompanyAdmin)
            {
                roles.Add("company-admin");
            }

            return roles;

        }
    }
}
