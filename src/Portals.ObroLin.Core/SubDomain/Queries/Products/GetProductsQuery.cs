using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Products;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Products
{
    /// <summary>
    /// The products of CategoryId; all of them when it is null.
    /// </summary>
    public class GetProductsQuery : IRequest<List<Product>>
    {
        public Guid? CategoryId { get; set; }
    }

    public class GetProductsQueryHandler : IRequestHandler<GetProductsQuery, List<Product>>
    {
        private readonly ObroLinDbContext _context;

        public GetProductsQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public Task<List<Product>> Handle(GetProductsQuery request, CancellationToken cancellationToken)
        {
            return _context.Products.Where(product => request.CategoryId == null || product.CategoryId == request.CategoryId).ToListAsync(cancellationToken);
        }
    }
}
