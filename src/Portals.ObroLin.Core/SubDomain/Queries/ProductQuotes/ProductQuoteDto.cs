/*
 * Flat view of a product quote, copied field by field from the ProductQuote entity. It uses the
 * same EPStatus enum as engineering proposals.
 */
using System;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.Shared;

namespace Portals.ObroLin.Core.SubDomain.Queries.ProductQuotes
{
    public class ProductQuoteDto
    {
        public Guid Id { get; set; }
        public Guid ProductId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }
        public string ProjectName { get; set; }
        public decimal Value { get; set; }
        public EPStatus Status { get; set; }
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Every member is a direct copy with no derived values, so a field added to ProductQuote
        /// appears here only once it is assigned in this initializer.
        /// </summary>
        public static ProductQuoteDto FromDomain(ProductQuote quote)
        {
            return new ProductQuoteDto
            {
                Id = quote.Id, ProductId = quote.ProductId, FirstName = quote.FirstName, LastName = quote.LastName, Email = quote.Email,
                CompanyName = quote.CompanyName, Phone = quote.Phone, ProjectName = quote.ProjectName, Value = quote.Value, Status = quote.Status,
                CreationDate = quote.CreationDate
            };
        }
    }
}
