/*
 * Builds the work-in-progress list from the engineering proposals whose Status is InProgress. Each
 * proposal becomes one line with its project name, engineer, status and value.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals
{
    public class GenerateWIPCommand : IRequest<WorkInProgressDto>
    {
    }

    public class GenerateWIPCommandHandler : IRequestHandler<GenerateWIPCommand, WorkInProgressDto>
    {
        private readonly ObroLinDbContext _context;

        public GenerateWIPCommandHandler(ObroLinDbContext context) => _context = context;

        public async Task<WorkInProgressDto> Handle(GenerateWIPCommand request, CancellationToken cancellationToken)
        {
            // The filter runs in the database, and the list is loaded before the lines are built
            // in memory.
            var proposals = await _context.EngineeringProposals.Where(proposal => proposal.Status == EPStatus.InProgress).ToListAsync(cancellationToken);

            return new WorkInProgressDto
            {
                Lines = proposals.Select(proposal => new WorkInProgressLine
                {
                    ProjectName = proposal.ProjectName, Engineer = proposal.AssignedTo == null ? null : $"{proposal.AssignedTo.FirstName} {proposal.AssignedTo.LastName}",
                    Status = proposal.Status, Value = proposal.Value
                }).ToList()
            };
        }
    }
}
