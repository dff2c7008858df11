/*
 * Creates a library category from a name and returns its Id. The handler builds the Category, adds
 * it to the context and saves, then reads the Id from the entity. The name is stored as given,
 * with no check for empty or duplicate names.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class AddCategoryCommand : IRequest<Guid>
    {
        public string Name { get; set; }
    }

    public class AddCategoryCommandHandler : IRequestHandler<AddCategoryCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public AddCategoryCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(AddCategoryCommand request, CancellationToken cancellationToken)
        {
            var category = new Category {Name = request.Name};
            _context.Categories.Add(category);
            await _context.SaveChangesAsync();
            return category.Id;
        }
    }
}
