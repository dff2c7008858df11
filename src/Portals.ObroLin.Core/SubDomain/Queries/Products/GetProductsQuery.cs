/*
 * Request for products, optionally limited to one category; GetProductCategoriesQueryHandler
 * answers it.
 */
using System;
using System.Collections.Generic;
using MediatR;
using Portals.ObroLin.Core.Products;

namespace Portals.ObroLin.Core.SubDomain.Queries.Products
{
    public class GetProductsQuery : IRequest<List<Product>>
    {
        public Guid? CategoryId { get; set; }
    }
}
