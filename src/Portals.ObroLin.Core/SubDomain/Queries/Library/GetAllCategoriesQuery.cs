/*
 * Returns every detail library category in one list, with no filter, paging or ordering. The
 * request carries no parameters.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Library
{
    public class GetAllCategoriesQuery : IRequest<List<Category>>
    {
    }

    public class GetAllCategoriesQueryHandler : IRequestHandler<GetAllCategoriesQuery, List<Category>>
    {
        private readonly ObroLinDbContext _context;

        public GetAllCategoriesQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public Task<List<Category>> Handle(GetAllCategoriesQuery request, CancellationToken cancellationToken)
        {
            // Entities are returned directly rather than mapped to a DTO.
            return _context.Categories.ToListAsync(cancellationToken);
        }
    }
}
