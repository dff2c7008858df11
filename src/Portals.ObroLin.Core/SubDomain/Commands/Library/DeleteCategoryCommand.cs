/*
 * Deletes a category by Id. The handler loads the category first, so an unknown Id raises
 * UserException instead of passing silently, then removes it and saves.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class DeleteCategoryCommand : IRequest
    {
        /// <summary>
        /// Id is fixed at construction and cannot be changed afterwards.
        /// </summary>
        public DeleteCategoryCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class DeleteCategoryCommandHandler : IRequestHandler<DeleteCategoryCommand>
    {
        private readonly ObroLinDbContext _context;

        public DeleteCategoryCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task Handle(DeleteCategoryCommand request, CancellationToken cancellationToken)
        {
            _context.Categories.Remove(await _context.Categories.FindAsync(request.Id) ?? throw new UserException("Category not found"));
            await _context.SaveChangesAsync();
        }
    }
}
