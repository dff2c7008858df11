/*
 * Removes the current user's favorite marks on a detail item and answers true. Unlike favoriting,
 * it does not check that the item exists. It loads every DetailItemFavorite row matching both the
 * item Id and the user, removes them all and saves.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class UnfavoriteDetailItemCommand : IRequest<bool>
    {
        public UnfavoriteDetailItemCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class UnfavoriteDetailItemCommandHandler : IRequestHandler<UnfavoriteDetailItemCommand, bool>
    {
        private readonly ObroLinDbContext _context;
        private readonly ICurrentUserIdentity _currentUserIdentity;

        public UnfavoriteDetailItemCommandHandler(ObroLinDbContext context, ICurrentUserIdentity currentUserIdentity)
        {
            _context = context;
            _currentUserIdentity = currentUserIdentity;
        }

        public async Task<bool> Handle(UnfavoriteDetailItemCommand request, CancellationToken cancellationToken)
        {
            var userId = Guid.Parse(_currentUserIdentity.User.Id);
            // With zero matches nothing is removed and the call still returns true; when several
            // rows match, all of them are removed.
            _context.DetailItemFavorites.RemoveRange(await _context.DetailItemFavorites.Where(f => f.DetailItemId == request.Id && f.UserId == userId).ToListAsync());
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
