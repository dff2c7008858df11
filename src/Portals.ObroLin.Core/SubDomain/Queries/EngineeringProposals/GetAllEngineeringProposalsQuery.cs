/*
 * Returns every engineering proposal as an EngineeringProposalDto, with no filter, paging or
 * ordering.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals
{
    public class GetAllEngineeringProposalsQuery : IRequest<List<EngineeringProposalDto>>
    {
    }

    public class GetAllEngineeringProposalsQueryHandler : IRequestHandler<GetAllEngineeringProposalsQuery, List<EngineeringProposalDto>>
    {
        private readonly ObroLinDbContext _context;

        public GetAllEngineeringProposalsQueryHandler(ObroLinDbContext context) => _context = context;

        public async Task<List<EngineeringProposalDto>> Handle(GetAllEngineeringProposalsQuery request, CancellationToken cancellationToken)
        {
            // All rows are loaded first and mapped in memory, so FromDomain is never translated to
            // SQL, and changes to it need no change to the query.
            return (await _context.EngineeringProposals.ToListAsync(cancellationToken)).Select(EngineeringProposalDto.FromDomain).ToList();
        }
    }
}
