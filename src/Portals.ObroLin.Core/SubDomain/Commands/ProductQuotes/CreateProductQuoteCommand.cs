/*
 * Creates a product quote from contact details, project name, product and value, and returns its
 * Id. ApplyTo copies the eight command fields onto a ProductQuote. The update command derives from
 * this class and reuses ApplyTo. The handler starts every quote with Status EPStatus.New and
 * CreationDate from Clock.Now; ApplyTo never sets those two, so they survive the copy before the
 * quote is added and saved.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.ProductQuotes
{
    public class CreateProductQuoteCommand : IRequest<Guid>
    {
        public Guid ProductId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }
        public string ProjectName { get; set; }
        public decimal Value { get; set; }

        /// <summary>
        /// Null or default values overwrite what the quote held; for example, an omitted Value
        /// becomes 0.
        /// </summary>
        public ProductQuote ApplyTo(ProductQuote quote)
        {
            quote.ProductId = ProductId;
            quote.FirstName = FirstName;
            quote.LastName = LastName;
            quote.Email = Email;
            quote.CompanyName = CompanyName;
            quote.Phone = Phone;
            quote.ProjectName = ProjectName;
            quote.Value = Value;
            return quote;
        }
    }

    public class CreateProductQuoteCommandHandler : IRequestHandler<CreateProductQuoteCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public CreateProductQuoteCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(CreateProductQuoteCommand request, CancellationToken cancellationToken)
        {
            var quote = request.ApplyTo(new ProductQuote {Status = EPStatus.New, CreationDate = Clock.Now});
            _context.ProductQuotes.Add(quote);
            await _context.SaveChangesAsync();
            return quote.Id;
        }
    }
}
