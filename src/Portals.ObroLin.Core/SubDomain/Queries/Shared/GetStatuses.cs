/*
 * Request without parameters whose handler returns every EPStatus member, in the order
 * Enum.GetValues gives, by underlying value.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Shared;

namespace Portals.ObroLin.Core.SubDomain.Queries.Shared
{
    public class GetStatuses : IRequest<IEnumerable<EPStatus>>
    {
    }

    public class GetStatusesHandler : IRequestHandler<GetStatuses, IEnumerable<EPStatus>>
    {
        public Task<IEnumerable<EPStatus>> Handle(GetStatuses request, CancellationToken cancellationToken)
        {
            // No database or I/O is involved, so the task is already completed.
            return Task.FromResult<IEnumerable<EPStatus>>(Enum.GetValues<EPStatus>());
        }
    }
}
