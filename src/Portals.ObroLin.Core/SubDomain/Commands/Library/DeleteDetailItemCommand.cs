using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class DeleteDetailItemCommand : IRequest<bool>
    {
        public DeleteDetailItemCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class DeleteDetailItemCommandHandler : IRequestHandler<DeleteDetailItemCommand, bool>
    {
        private readonly ObroLinDbContext _context;

        public DeleteDetailItemCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// False when there is no such item; its favorite and download rows go with it.
        /// </summary>
        public async Task<bool> Handle(DeleteDetailItemCommand request, CancellationToken cancellationToken)
        {
            var item = await _context.DetailItems.FindAsync(request.Id);
            if (item == null)
            {
                return false;
            }

            _context.DetailItems.Remove(item);
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
