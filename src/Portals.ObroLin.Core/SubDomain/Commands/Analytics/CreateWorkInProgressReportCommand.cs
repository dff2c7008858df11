/*
 * Saves a named snapshot of the current work-in-progress list. The handler asks GenerateWIPCommand
 * for the lines through the mediator. It then stores them in a new WorkInProgressReport stamped
 * with Clock.Now, saves the report and returns the stored entity.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Analytics
{
    public class CreateWorkInProgressReportCommand : IRequest<WorkInProgressReport>
    {
        public string Name { get; set; }
    }

    public class CreateWorkInProgressReportCommandHandler : IRequestHandler<CreateWorkInProgressReportCommand, WorkInProgressReport>
    {
        private readonly ObroLinDbContext _context;
        private readonly IMediator _mediator;

        public CreateWorkInProgressReportCommandHandler(ObroLinDbContext context, IMediator mediator)
        {
            _context = context;
            _mediator = mediator;
        }

        public async Task<WorkInProgressReport> Handle(CreateWorkInProgressReportCommand request, CancellationToken cancellationToken)
        {
            // Sending the request through the mediator leaves the choice of in-progress proposals
            // to GenerateWIPCommandHandler alone. The report stores the lines exactly as they come
            // back at this moment.
            var workInProgress = await _mediator.Send(new GenerateWIPCommand(), cancellationToken);
            // The request supplies only Name. Lines and the creation time are filled in here.
            var report = new WorkInProgressReport {Name = request.Name, CreationDate = Clock.Now, Lines = workInProgress.Lines};
            _context.Add(report);
            await _context.SaveChangesAsync(cancellationToken);

            return report;
        }
    }
}
