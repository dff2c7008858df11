/*
 * Loads one engineering proposal by primary key and returns it as a DTO. It raises UserException
 * when no proposal has that id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals
{
    public class GetEngineeringProposalByIdQuery : IRequest<EngineeringProposalDto>
    {
        public GetEngineeringProposalByIdQuery(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class GetEngineeringProposalByIdQueryHandler : IRequestHandler<GetEngineeringProposalByIdQuery, EngineeringProposalDto>
    {
        private readonly ObroLinDbContext _context;

        public GetEngineeringProposalByIdQueryHandler(ObroLinDbContext context) => _context = context;

        public async Task<EngineeringProposalDto> Handle(GetEngineeringProposalByIdQuery request, CancellationToken cancellationToken)
        {
            // FindAsync returns an entity this context already tracks without a database round
            // trip. The await completes before ?? tests for null, so the throw happens only on a
            // miss.
            return EngineeringProposalDto.FromDomain(await _context.EngineeringProposals.FindAsync(request.Id) ?? throw new UserException("Engineering proposal not found."));
        }
    }
}
