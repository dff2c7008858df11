/*
 * Sets the status of an existing product quote and returns its Id. The handler loads the quote by
 * Id and throws UserException if there is none, then assigns whatever EPStatus the command carries
 * and saves. The full quote update leaves Status untouched.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.ProductQuotes
{
    public class UpdateProductQuoteStatusCommand : IRequest<Guid>
    {
        public Guid Id { get; set; }
        public EPStatus Status { get; set; }
    }

    public class UpdateProductQuoteStatusCommandHandler : IRequestHandler<UpdateProductQuoteStatusCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public UpdateProductQuoteStatusCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(UpdateProductQuoteStatusCommand request, CancellationToken cancellationToken)
        {
            var quote = await _context.ProductQuotes.FindAsync(request.Id) ?? throw new UserException("Product quote not found");
            quote.Status = request.Status;
            await _context.SaveChangesAsync();
            return request.Id;
        }
    }
}
