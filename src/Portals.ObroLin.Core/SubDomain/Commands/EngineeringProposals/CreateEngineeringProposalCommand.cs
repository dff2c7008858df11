/*
 * Creates an engineering proposal from the request fields and returns its Id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals
{
    public class CreateEngineeringProposalCommand : EngineeringProposalCommand, IRequest<Guid>
    {
    }

    public class CreateEngineeringProposalCommandHandler : IRequestHandler<CreateEngineeringProposalCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public CreateEngineeringProposalCommandHandler(ObroLinDbContext context) => _context = context;

        public async Task<Guid> Handle(CreateEngineeringProposalCommand request, CancellationToken cancellationToken)
        {
            // CreationDate is set here because Apply leaves it alone.
            var proposal = new EngineeringProposal {CreationDate = Clock.Now};
            request.Apply(proposal);
            _context.Add(proposal);
            // The save uses the request's cancellation token.
            await _context.SaveChangesAsync(cancellationToken);

            return proposal.Id;
        }
    }
}
