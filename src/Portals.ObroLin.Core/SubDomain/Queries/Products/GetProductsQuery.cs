using System;
using System.Collections.Generic;
using MediatR;
using Portals.ObroLin.Core.Products;

namespace Portals.ObroLin.Core.SubDomain.Queries.Products
{
    /// <summary>
    /// The products of CategoryId; all of them when it is null. Handled with GetProductCategoriesQuery.
    /// </summary>
    public class GetProductsQuery : IRequest<List<Product>>
    {
        public Guid? CategoryId { get; set; }
    }
}
