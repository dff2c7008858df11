/*
 * Contact and postal details of a user. Country and state are numeric ids, while city and zip code
 * are free text.
 */
namespace Portals.ObroLin.Core.Authentication.ValueObjects
{
    public class Address
    {
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public int CountryId { get; set; }
        public int StateId { get; set; }
        public string CityName { get; set; }
        public string ZipCode { get; set; }
    }
}
