/*
 * Four delete requests come to one handler: analytics reports, work-in-progress reports, library
 * detail items and projects. Each Handle overload only chooses the entity type and passes the Id
 * to Delete<T>, which works for any Entity through its Id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Core.SubDomain.Commands.Analytics;
using Portals.ObroLin.Core.SubDomain.Commands.Library;
using Portals.ObroLin.Core.SubDomain.Commands.Projects;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.SubDomain.Commands
{
    /// <summary>
    /// The delete commands that answer false when there is no such row; what depends on the row goes with it.
    /// </summary>
    public class DeleteCommandHandler : IRequestHandler<DeleteReportCommand, bool>, IRequestHandler<DeleteWorkInProgressReportCommand, bool>,
        IRequestHandler<DeleteDetailItemCommand, bool>, IRequestHandler<DeleteProjectCommand, bool>
    {
        private readonly ObroLinDbContext _context;

        public DeleteCommandHandler(ObroLinDbContext context) => _context = context;

        public Task<bool> Handle(DeleteReportCommand request, CancellationToken cancellationToken) => Delete<AnalyticsReport>(request.Id);

        public Task<bool> Handle(DeleteWorkInProgressReportCommand request, CancellationToken cancellationToken) => Delete<WorkInProgressReport>(request.Id);

        public Task<bool> Handle(DeleteDetailItemCommand request, CancellationToken cancellationToken) => Delete<DetailItem>(request.Id);

        public Task<bool> Handle(DeleteProjectCommand request, CancellationToken cancellationToken) => Delete<Project>(request.Id);

        private async Task<bool> Delete<T>(Guid id) where T : Entity
        {
            // The query matches at most the rows with this Id. RemoveRange marks the matches as
            // deleted, and nothing is deleted until the save below.
            _context.RemoveRange(_context.Set<T>().Where(row => row.Id == id));
            // The result is the number of entries the save wrote. Zero rows for an unknown Id
            // gives false, and one deleted report gives true.
            return await _context.SaveChangesAsync() > 0;
        }
    }
}
