/*
 * A named product, filed under a product category by its id.
 */
using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Products
{
    public class Product : Entity
    {
        public string Name { get; set; }
        public Guid CategoryId { get; set; }
    }
}
