/*
 * Reads AutoHistory rows, optionally filtered by table and by row, newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Logging;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Logging
{
    public class GetAutoHistoryQuery : IRequest<List<AutoHistory>>
    {
        public string TableName { get; set; }
        public Guid? RowId { get; set; }
    }

    public class GetAutoHistoryQueryHandler : IRequestHandler<GetAutoHistoryQuery, List<AutoHistory>>
    {
        private readonly ObroLinDbContext _context;

        public GetAutoHistoryQueryHandler(ObroLinDbContext context) => _context = context;

        public Task<List<AutoHistory>> Handle(GetAutoHistoryQuery request, CancellationToken cancellationToken)
        {
            // Each filter is skipped when its value is null, so an empty request returns the whole
            // history. Giving both TableName and RowId requires both to match. Descending Created
            // order is the reverse of the snapshot query's oldest-first order.
            return _context.AutoHistories
                .Where(history => (request.TableName == null || history.TableName == request.TableName) && (request.RowId == null || history.RowId == request.RowId))
                .OrderByDescending(history => history.Created)
                .ToListAsync(cancellationToken);
        }
    }
}
