using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Commands.Analytics
{
    /// <summary>
    /// False when there is no such report.
    /// </summary>
    public class DeleteWorkInProgressReportCommand : IRequest<bool>
    {
        public DeleteWorkInProgressReportCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class DeleteWorkInProgressReportCommandHandler : IRequestHandler<DeleteWorkInProgressReportCommand, bool>
    {
        private readonly ObroLinDbContext _context;

        public DeleteWorkInProgressReportCommandHandler(ObroLinDbContext context) => _context = context;

        public async Task<bool> Handle(DeleteWorkInProgressReportCommand request, CancellationToken cancellationToken)
        {
            var report = await _context.WorkInProgressReports.FindAsync(request.Id);
            if (report == null)
            {
                return false;
            }

            _context.Remove(report);
            await _context.SaveChangesAsync(cancellationToken);

            return true;
        }
    }
}
