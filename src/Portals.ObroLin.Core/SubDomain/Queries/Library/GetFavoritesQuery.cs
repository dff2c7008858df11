/*
 * Lists the detail items the signed-in user has marked as favorites or has downloaded. One handler
 * class serves both requests. Each handler reads the user id from ICurrentUserIdentity and keeps
 * only items with a matching favorite or download row. It then applies the shared FilterParams
 * before running the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.Core.SubDomain.Queries.Library
{
    public class GetFavoritesQuery : IRequest<List<DetailItem>>
    {
        public FilterParams FilterParams { get; set; }
    }

    public class GetFavoritesQueryHandler : IRequestHandler<GetFavoritesQuery, List<DetailItem>>, IRequestHandler<GetDownloadsQuery, List<DetailItem>>
    {
        private readonly ObroLinDbContext _context;
        private readonly ICurrentUserIdentity _currentUserIdentity;

        public GetFavoritesQueryHandler(ObroLinDbContext context, ICurrentUserIdentity currentUserIdentity)
        {
            _context = context;
            _currentUserIdentity = currentUserIdentity;
        }

        public Task<List<DetailItem>> Handle(GetFavoritesQuery request, CancellationToken cancellationToken)
        {
            // Guid.Parse throws FormatException when the identity's id is not a GUID string.
            var userId = Guid.Parse(_currentUserIdentity.User.Id);
            // Any keeps the item set as the outer query, so an item with several favorite rows for
            // the same user is still listed once.
            var items = _context.DetailItems.Where(item => _context.DetailItemFavorites.Any(f => f.DetailItemId == item.Id && f.UserId == userId));
            return FilterParams.Apply(items, request.FilterParams).ToListAsync(cancellationToken);
        }

        public Task<List<DetailItem>> Handle(GetDownloadsQuery request, CancellationToken cancellationToken)
        {
            var userId = Guid.Parse(_currentUserIdentity.User.Id);
            var items = _context.DetailItems.Where(item => _context.DetailItemDownloads.Any(d => d.DetailItemId == item.Id && d.UserId == userId));
            return FilterParams.Apply(items, request.FilterParams).ToListAsync(cancellationToken);
        }
    }
}
