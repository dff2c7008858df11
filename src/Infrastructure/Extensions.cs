/*
 * Registers JWT bearer authentication from the "Authentication" configuration section and offers
 * two helpers: one builds the same symmetric signing key, and one runs an MVC action result
 * straight against an HttpContext. The bearer setup checks issuer, audience, lifetime and
 * signature, then attaches the raw Authorization header to the principal as an extra identity.
 * WriteResultAsync looks up MVC's result executors in the request services, so MVC must be
 * registered there.
 */
using System;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.API.Infrastructure
{
	internal static class Extensions
	{
		/// <summary>
		/// Shared fallbacks that are never modified, so WriteResultAsync can build an ActionContext
		/// when the request has no routing data or action.
		/// </summary>
		private static readonly RouteData _emptyRouteData = new RouteData();

		private static readonly ActionDescriptor _emptyActionDescriptor = new ActionDescriptor();

		public static void AddJwtAuthentication(this IServiceCollection services, IConfiguration configuration)
		{
			// Emptying this filter set stops the token handler from dropping any inbound claim
			// type while it reads the token.
			System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler.DefaultInboundClaimFilter.Clear();

			services.AddAuthentication(options =>
				{
					// All three defaults name the bearer scheme, so a bare [Authorize] both
					// authenticates and challenges with JWT.
					options.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
					options.DefaultScheme = JwtBearerDefaults.AuthenticationScheme;
					options.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
				})
				.AddJwtBearer(options =>
				{
					options.RequireHttpsMetadata = false;
					options.SaveToken = true;

					var authenticationConfig = new AuthenticationConfig();
					// This binding runs inside the options callback, so the section is read when
					// the bearer options are built. A missing Jwt section or Key throws at that
					// point.
					configuration.GetSection("Authentication").Bind(authenticationConfig);

					// The signing key is built from the UTF-8 bytes of the configured key, the
					// same way GetSecurityKey builds it.
					options.TokenValidationParameters = new TokenValidationParameters
					{
						RequireExpirationTime = true,
						RequireSignedTokens = true,

						ValidateLifetime = true,
						ValidateIssuerSigningKey = true,
						ValidateIssuer = true,
						ValidateAudience = true,

						ValidIssuer = authenticationConfig.Jwt.Issuer,
						ValidAudience = authenticationConfig.Jwt.Audience,
						IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(authenticationConfig.Jwt.Key))
					};
					options.Events = new JwtBearerEvents
					{
						OnAuthenticationFailed = context =>
						{
							return Task.CompletedTask;
						},
						OnTokenValidated = context =>
						{
							//client sending Authorization header of Bearer [token]
							var header = context.Request.Headers["Authorization"];
							// The claim value is the whole header, including the "Bearer " prefix.
							// If the header appears more than once, the string conversion joins
							// the values with commas.
							var token = new[] {new Claim("access_token", header)};
							var appIdentity = new ClaimsIdentity(token);

							// The token is added as a second identity, so it travels with the
							// principal while the JWT identity stays first.
							context.Principal.AddIdentity(appIdentity);

							return Task.CompletedTask;
						}
					};
				});

			services.AddHttpContextAccessor();
		}

		public static SymmetricSecurityKey GetSecurityKey(this JwtConfig jwt)
		{
			return new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwt.Key));
		}

		public static Task WriteResultAsync<TResult>(this HttpContext context, TResult result)
			where TResult : IActionResult
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			// Executors are resolved per result type. For example, an ObjectResult needs
			// IActionResultExecutor<ObjectResult>, which MVC registers.
			IActionResultExecutor<TResult> executor = context.RequestServices.GetService<IActionResultExecutor<TResult>>();
			if (executor == null)
			{
				throw new InvalidOperationException("No result executor for '" + typeof(TResult).FullName + "' has been registered.");
			}

			RouteData routeData = context.GetRouteData() ?? _emptyRouteData;

			var actionContext = new ActionContext(context, routeData, _emptyActionDescriptor);

			return executor.ExecuteAsync(actionContext, result);
		}
	}
}
