/*
 * Fetches one company entity by id through the repository. A missing row becomes a UserException
 * rather than a null returned to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.SharedKernel.Domain.Repositories;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Queries.Companies
{
    public class GetCompanyQuery : IRequest<Company>
    {
        public GetCompanyQuery(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    public class GetCompanyQueryHandler : IRequestHandler<GetCompanyQuery, Company>
    {
        private readonly IRepository<Company> _companies;

        public GetCompanyQueryHandler(IRepository<Company> companies)
        {
            _companies = companies;
        }

        public async Task<Company> Handle(GetCompanyQuery request, CancellationToken cancellationToken)
        {
            // await binds tighter than ??, so the lookup finishes first and the throw runs only
            // when its result is null.
            return await _companies.GetByIdAsync(request.Id) ?? throw new UserException("Company not found");
        }
    }
}
