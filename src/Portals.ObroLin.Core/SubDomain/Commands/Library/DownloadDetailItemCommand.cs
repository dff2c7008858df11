/*
 * Records a download of a detail item by the current user and returns the item entity. The handler
 * throws UserException for an unknown Id. Otherwise it adds a DetailItemDownload row holding the
 * item Id, the current user's Id parsed as a Guid and Clock.Now, then saves before returning.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;
using Portals.ObroLin.SharedKernel.Exceptions;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class DownloadDetailItemCommand : IRequest<DetailItem>
    {
        public DownloadDetailItemCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class DownloadDetailItemCommandHandler : IRequestHandler<DownloadDetailItemCommand, DetailItem>
    {
        private readonly ObroLinDbContext _context;
        private readonly ICurrentUserIdentity _currentUserIdentity;

        public DownloadDetailItemCommandHandler(ObroLinDbContext context, ICurrentUserIdentity currentUserIdentity)
        {
            _context = context;
            _currentUserIdentity = currentUserIdentity;
        }

        public async Task<DetailItem> Handle(DownloadDetailItemCommand request, CancellationToken cancellationToken)
        {
            var item = await _context.DetailItems.FindAsync(request.Id) ?? throw new UserException("Detail item not found");
            // Every call adds a new row, so repeated downloads by one user are each recorded.
            // Guid.Parse throws FormatException when the user Id is not a GUID, and then nothing
            // is saved.
            _context.DetailItemDownloads.Add(new DetailItemDownload {DetailItemId = item.Id, UserId = Guid.Parse(_currentUserIdentity.User.Id), Date = Clock.Now});
            await _context.SaveChangesAsync();
            return item;
        }
    }
}
