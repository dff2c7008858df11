/*
 * A quote request for one product with the requester's contact details, project name, value,
 * status and creation date.
 */
using System;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.ProductQuotes
{
    public class ProductQuote : Entity
    {
        /// <summary>
        /// Only the id is kept here; there is no Product navigation.
        /// </summary>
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
    }
}
