
/*
 * Holds a registration-completion request: a title, a password entered twice, and an address of
 * the Core command AddressDto type.
 */
namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class CompleteRegistrationDto
    {
        public Portals.ObroLin.Core.SubDomain.Commands.Authentication.AddressDto Address { get; set; }
        public string Title { get; set; }        
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }

}
