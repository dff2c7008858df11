/*
 * Changes only the status of an existing engineering proposal and returns it as a DTO. The handler
 * finds the proposal by Id and throws UserException when there is none. It then overwrites Status
 * with whatever EPStatus the command carries, whatever the current value, saves, and maps the
 * tracked entity through EngineeringProposalDto.FromDomain.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals
{
    public class UpdateEngineeringProposalStatusCommand : IRequest<EngineeringProposalDto>
    {
        public Guid Id { get; set; }
        public EPStatus Status { get; set; }
    }

    public class UpdateEngineeringProposalStatusCommandHandler : IRequestHandler<UpdateEngineeringProposalStatusCommand, EngineeringProposalDto>
    {
        private readonly ObroLinDbContext _context;

        public UpdateEngineeringProposalStatusCommandHandler(ObroLinDbContext context) => _context = context;

        public async Task<EngineeringProposalDto> Handle(UpdateEngineeringProposalStatusCommand request, CancellationToken cancellationToken)
        {
            var proposal = await _context.EngineeringProposals.FindAsync(request.Id) ?? throw new UserException("Engineering proposal not found.");
            proposal.Status = request.Status;
            await _context.SaveChangesAsync(cancellationToken);

            // The DTO is built after SaveChangesAsync, so it reflects the status as stored.
            return EngineeringProposalDto.FromDomain(proposal);
        }
    }
}
