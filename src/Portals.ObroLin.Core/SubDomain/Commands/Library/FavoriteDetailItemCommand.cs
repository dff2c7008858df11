/*
 * Marks a detail item as a favorite of the current user and answers true. The handler first
 * confirms the item exists, throwing UserException otherwise. It then parses the current user's Id
 * as a Guid. A DetailItemFavorite stamped with Clock.Now is added only when that user has no
 * favorite for the item yet.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;
using Portals.ObroLin.SharedKernel.Exceptions;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class FavoriteDetailItemCommand : IRequest<bool>
    {
        public FavoriteDetailItemCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class FavoriteDetailItemCommandHandler : IRequestHandler<FavoriteDetailItemCommand, bool>
    {
        private readonly ObroLinDbContext _context;
        private readonly ICurrentUserIdentity _currentUserIdentity;

        public FavoriteDetailItemCommandHandler(ObroLinDbContext context, ICurrentUserIdentity currentUserIdentity)
        {
            _context = context;
            _currentUserIdentity = currentUserIdentity;
        }

        public async Task<bool> Handle(FavoriteDetailItemCommand request, CancellationToken cancellationToken)
        {
            var item = await _context.DetailItems.FindAsync(request.Id) ?? throw new UserException("Detail item not found");
            var userId = Guid.Parse(_currentUserIdentity.User.Id);
            // A repeat call finds the existing row and saves nothing, so this path adds at most
            // one favorite per user and item, and the result is true either way.
            if (!await _context.DetailItemFavorites.AnyAsync(f => f.DetailItemId == item.Id && f.UserId == userId))
            {
                _context.DetailItemFavorites.Add(new DetailItemFavorite {DetailItemId = item.Id, UserId = userId, Date = Clock.Now});
                await _context.SaveChangesAsync();
            }

            return true;
        }
    }
}
