/*
 * Returns every product quote as a ProductQuoteDto. All rows are loaded with no filter or ordering
 * and mapped in memory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.ProductQuotes
{
    public class GetProductQuotesQuery : IRequest<List<ProductQuoteDto>>
    {
    }

    public class GetProductQuotesQueryHandler : IRequestHandler<GetProductQuotesQuery, List<ProductQuoteDto>>
    {
        private readonly ObroLinDbContext _context;

        public GetProductQuotesQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<List<ProductQuoteDto>> Handle(GetProductQuotesQuery request, CancellationToken cancellationToken)
        {
            // Mapping after ToListAsync keeps FromDomain out of the SQL translation.
            return (await _context.ProductQuotes.ToListAsync(cancellationToken)).Select(ProductQuoteDto.FromDomain).ToList();
        }
    }
}
