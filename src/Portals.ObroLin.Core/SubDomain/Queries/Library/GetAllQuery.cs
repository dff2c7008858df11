/*
 * Lists detail library items, applying the optional FilterParams to the full item set before the
 * query runs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Library
{
    public class GetAllQuery : IRequest<List<DetailItem>>
    {
        public FilterParams FilterParams { get; set; }
    }

    public class GetAllQueryHandler : IRequestHandler<GetAllQuery, List<DetailItem>>
    {
        private readonly ObroLinDbContext _context;

        public GetAllQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public Task<List<DetailItem>> Handle(GetAllQuery request, CancellationToken cancellationToken)
        {
            // A null FilterParams passes through Apply untouched, so the request then returns
            // every detail item.
            return FilterParams.Apply(_context.DetailItems, request.FilterParams).ToListAsync(cancellationToken);
        }
    }
}
