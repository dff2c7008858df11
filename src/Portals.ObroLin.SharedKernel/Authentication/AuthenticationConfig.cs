/*
 * Authentication settings, checked by Validate before use: the JWT issuer, audience and signing
 * key, plus two token lifetimes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Portals.ObroLin.SharedKernel.Configuration;

namespace Portals.ObroLin.SharedKernel.Authentication
{
    [ApplicationConfiguration("Authentication")]
    public class AuthenticationConfig : ValidatableConfiguration
    {
        [Required]
        public JwtConfig Jwt { get; set; } = new JwtConfig();

        /// <summary>
        /// Zero when the section omits it, since nothing requires a value.
        /// </summary>
        public TimeSpan TokenExpiryTime { get; set; }

        public TimeSpan TokenExtendedExpiryTime { get; set; }

        public override void Validate()
        {
            base.Validate();
            // ValidateObject does not descend into Jwt, so the nested object is checked here;
            // passing true makes MinLength count as well as Required.
            Validator.ValidateObject(Jwt, new ValidationContext(Jwt), true);
        }
    }

    public class JwtConfig
    {
        [Required]
        public string Issuer { get; set; }

        [Required]
        public string Audience { get; set; }

        /// <summary>
        /// At least 32 bytes, as HS256 needs.
        /// </summary>
        [Required, MinLength(32)]
        public string Key { get; set; }
    }
}
