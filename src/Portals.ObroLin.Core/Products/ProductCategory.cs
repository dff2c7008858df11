/*
 * A named product category. ParentCategoryId nests it under another category, or is null at the
 * top level.
 */
using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Products
{
    public class ProductCategory : Entity
    {
        public string Name { get; set; }
        public Guid? ParentCategoryId { get; set; }
    }
}
