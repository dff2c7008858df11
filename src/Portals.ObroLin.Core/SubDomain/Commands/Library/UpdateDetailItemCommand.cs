/*
 * Updates an existing detail item with the same fields used to create one, plus its Id. The
 * handler loads the item, throwing UserException when it is missing. It copies every field through
 * the inherited ApplyTo, saves and returns the request Id, while CreationDate keeps its value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class UpdateDetailItemCommand : AddDetailItemCommand
    {
        public Guid Id { get; set; }
    }

    public class UpdateDetailItemCommandHandler : IRequestHandler<UpdateDetailItemCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public UpdateDetailItemCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(UpdateDetailItemCommand request, CancellationToken cancellationToken)
        {
            request.ApplyTo(await _context.DetailItems.FindAsync(request.Id) ?? throw new UserException("Detail item not found"));
            await _context.SaveChangesAsync();
            return request.Id;
        }
    }
}
