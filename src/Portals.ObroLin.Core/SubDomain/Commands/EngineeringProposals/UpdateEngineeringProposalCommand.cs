/*
 * Overwrites an existing engineering proposal with the request fields and returns the updated
 * proposal as a DTO.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals
{
    public class UpdateEngineeringProposalCommand : EngineeringProposalCommand, IRequest<EngineeringProposalDto>
    {
        public Guid Id { get; set; }
    }

    public class UpdateEngineeringProposalCommandHandler : IRequestHandler<UpdateEngineeringProposalCommand, EngineeringProposalDto>
    {
        private readonly ObroLinDbContext _context;

        public UpdateEngineeringProposalCommandHandler(ObroLinDbContext context) => _context = context;

        public async Task<EngineeringProposalDto> Handle(UpdateEngineeringProposalCommand request, CancellationToken cancellationToken)
        {
            // An unknown Id throws UserException before anything is written.
            var proposal = await _context.EngineeringProposals.FindAsync(request.Id) ?? throw new UserException("Engineering proposal not found.");
            // Apply replaces each shared field, so fields missing from the request are cleared.
            request.Apply(proposal);
            await _context.SaveChangesAsync(cancellationToken);

            // The DTO is built from the tracked entity after saving, so it shows the values just
            // stored.
            return EngineeringProposalDto.FromDomain(proposal);
        }
    }
}
