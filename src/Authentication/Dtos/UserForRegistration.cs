/*
 * Carries a new user's sign-up data: name, email and company fields, a Core Address value object,
 * a reCAPTCHA response, and the news-subscription and agreement flags.
 */
using Portals.ObroLin.Core.Authentication.ValueObjects;

namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class UserForRegistration
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string CompanyType { get; set; }
        public string AssignedColor { get; set; }        
        public Address Address { get; set; }
        public string RecaptchaResponse { get; set; }
        public bool IsSubscripedToNews { get; set; }
        public bool Agree { get; set; }
    }

}
