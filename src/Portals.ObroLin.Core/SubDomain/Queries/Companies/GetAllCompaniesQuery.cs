/*
 * Lists company entities of one CompanyType, optionally narrowed to names that contain a search
 * term. Entities are returned as the repository gives them, with no DTO mapping.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.SharedKernel.Domain.Repositories;

namespace Portals.ObroLin.Core.SubDomain.Queries.Companies
{
    public class GetAllCompaniesQuery : IRequest<IList<Company>>
    {
        public GetAllCompaniesQuery(CompanyType type, string term)
        {
            Type = type;
            Term = term;
        }

        public CompanyType Type { get; }
        public string Term { get; }
    }

    public class GetAllCompaniesQueryHandler : IRequestHandler<GetAllCompaniesQuery, IList<Company>>
    {
        private readonly IRepository<Company> _companies;

        public GetAllCompaniesQueryHandler(IRepository<Company> companies)
        {
            _companies = companies;
        }

        public Task<IList<Company>> Handle(GetAllCompaniesQuery request, CancellationToken cancellationToken)
        {
            // The type filter always applies. A null Term skips the name test, so a request with a
            // type and no term returns every company of that type.
            return _companies.GetAllAsync(company => company.CompanyType == request.Type && (request.Term == null || company.Name.Contains(request.Term)));
        }
    }
}
