/*
 * Builds the engineer performance dashboard for one organization. The handler runs two database
 * queries: one for the organization's users and one for the proposals assigned to them. It then
 * groups the proposals per user in memory and hands each group to
 * EngineerPerformanceDto.FromDomain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Dashboards.EngineerPerformance
{
    public class Get
    {
        public class Query : IRequest<List<EngineerPerformanceDto>>
        {
            public Query(Guid organizationId) => OrganizationId = organizationId;

            public Guid OrganizationId { get; }
        }

        public class QueryHandler : IRequestHandler<Query, List<EngineerPerformanceDto>>
        {
            private readonly ObroLinDbContext _context;

            public QueryHandler(ObroLinDbContext context) => _context = context;

            public async Task<List<EngineerPerformanceDto>> Handle(Query request, CancellationToken cancellationToken)
            {
                // Every user of the organization is included, not only those with proposals, so
                // users with none still appear with zero counts.
                var engineers = await _context.Users.Where(user => user.CompanyId == request.OrganizationId).ToListAsync(cancellationToken);
                var proposals = await _context.EngineeringProposals.Where(proposal => proposal.AssignedTo.CompanyId == request.OrganizationId).ToListAsync(cancellationToken);

                // The full proposal list is scanned once per engineer, matching on AssignedToId.
                return engineers.Select(engineer => EngineerPerformanceDto.FromDomain(engineer, proposals.Where(proposal => proposal.AssignedToId == engineer.Id).ToList())).ToList();
            }
        }
    }
}
