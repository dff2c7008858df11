/*
 * Carries address and contact details, with country and state each held twice: as an int id and as
 * a Region object.
 */
using Portals.ObroLin.Core.Region.Entities;

namespace Portals.ObroLin.API.Authentication.Dtos
{
    public class AddressDto
    {
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public int CountryId { get; set; }

        public Region Country { get; set; }
        public int StateId { get; set; }
        public Region State { get; set; }
        public string CityName { get; set; }
        public string ZipCode { get; set; }
    }
}
