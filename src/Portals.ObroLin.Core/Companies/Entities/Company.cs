/*
 * A named company, classed as a client, an affiliate or an engineering partner by CompanyType.
 */
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Companies.Entities
{
    public class Company : Entity
    {
        public string Name { get; set; }
        public CompanyType CompanyType { get; set; }
    }

    public enum CompanyType
    {
        Client,
        Affiliate,
        EngineeringPartner
    }
}
