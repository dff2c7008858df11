/*
 * Renames a category. The handler loads it by Id and throws UserException when it is missing, then
 * assigns the new Name and saves. Because the entity is tracked, only its changed column is
 * written. The name is not checked for empty or duplicate values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class EditCategoryCommand : IRequest
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class EditCategoryCommandHandler : IRequestHandler<EditCategoryCommand>
    {
        private readonly ObroLinDbContext _context;

        public EditCategoryCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task Handle(EditCategoryCommand request, CancellationToken cancellationToken)
        {
            var category = await _context.Categories.FindAsync(request.Id) ?? throw new UserException("Category not found");
            category.Name = request.Name;
            await _context.SaveChangesAsync();
        }
    }
}
