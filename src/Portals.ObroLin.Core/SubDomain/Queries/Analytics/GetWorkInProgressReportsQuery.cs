/*
 * Returns every row of the work-in-progress report set as a list, with no filter, paging or
 * ordering. The empty request exists only to select this handler, which reads straight from the
 * database context.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Analytics
{
    public class GetWorkInProgressReportsQuery : IRequest<List<WorkInProgressReport>>
    {
    }

    public class GetWorkInProgressReportsQueryHandler : IRequestHandler<GetWorkInProgressReportsQuery, List<WorkInProgressReport>>
    {
        private readonly ObroLinDbContext _context;

        public GetWorkInProgressReportsQueryHandler(ObroLinDbContext context) => _context = context;

        public Task<List<WorkInProgressReport>> Handle(GetWorkInProgressReportsQuery request, CancellationToken cancellationToken)
        {
            // No OrderBy is applied, so row order is whatever the database returns.
            return _context.WorkInProgressReports.ToListAsync(cancellationToken);
        }
    }
}
