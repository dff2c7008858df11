/*
 * One handler class answers two requests: the child categories of a given parent, and products
 * optionally limited to one category. Both return entities straight from the database context.
 */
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
    public class GetProductCategoriesQuery : IRequest<List<ProductCategory>>
    {
        public Guid? ParentCategoryId { get; set; }
    }

    public class GetProductCategoriesQueryHandler : IRequestHandler<GetProductCategoriesQuery, List<ProductCategory>>, IRequestHandler<GetProductsQuery, List<Product>>
    {
        private readonly ObroLinDbContext _context;

        public GetProductCategoriesQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public Task<List<ProductCategory>> Handle(GetProductCategoriesQuery request, CancellationToken cancellationToken)
        {
            // EF Core follows C# null semantics for this comparison, so a null ParentCategoryId
            // returns the categories whose parent is null, which is the top level.
            return _context.ProductCategories.Where(category => category.ParentCategoryId == request.ParentCategoryId).ToListAsync(cancellationToken);
        }

        public Task<List<Product>> Handle(GetProductsQuery request, CancellationToken cancellationToken)
        {
            // Here a null CategoryId drops the filter and returns every product, unlike the
            // category request, where null means top level.
            return _context.Products.Where(product => request.CategoryId == null || product.CategoryId == request.CategoryId).ToListAsync(cancellationToken);
        }
    }
}
