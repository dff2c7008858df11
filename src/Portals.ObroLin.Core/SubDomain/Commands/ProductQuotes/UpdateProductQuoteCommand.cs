/*
 * Updates an existing product quote with the creation fields plus its Id. The handler loads the
 * quote, throwing UserException when it is missing. It copies every field through the inherited
 * ApplyTo, saves and returns the request Id. Status and CreationDate keep their values because
 * ApplyTo does not set them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.ProductQuotes
{
    public class UpdateProductQuoteCommand : CreateProductQuoteCommand
    {
        public Guid Id { get; set; }
    }

    public class UpdateProductQuoteCommandHandler : IRequestHandler<UpdateProductQuoteCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public UpdateProductQuoteCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(UpdateProductQuoteCommand request, CancellationToken cancellationToken)
        {
            request.ApplyTo(await _context.ProductQuotes.FindAsync(request.Id) ?? throw new UserException("Product quote not found"));
            await _context.SaveChangesAsync();
            return request.Id;
        }
    }
}
