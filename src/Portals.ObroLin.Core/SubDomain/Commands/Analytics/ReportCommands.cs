/*
 * Builds and saves an analytics report that counts the records created in a time window. The
 * handler counts users, projects, product quotes, engineering proposals, project calculations and
 * library items whose CreationDate falls between From and To. It stores those counts with the
 * window and the report's own creation time, and returns the saved report. The delete request
 * declared here is handled by DeleteCommandHandler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.ProjectCalcuations;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Analytics
{
    public class CreateReportCommand : IRequest<AnalyticsReport>
    {
        public string Name { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }

    public class CreateReportCommandHandler : IRequestHandler<CreateReportCommand, AnalyticsReport>
    {
        private readonly ObroLinDbContext _context;

        public CreateReportCommandHandler(ObroLinDbContext context) => _context = context;

        public async Task<AnalyticsReport> Handle(CreateReportCommand request, CancellationToken cancellationToken)
        {
            // The counting helper reads "CreationDate" by name through EF.Property, so each
            // counted type must map a DateTime column with that name. Both ends of the window are
            // inclusive. If To is set to midnight, any row created later that same day is left
            // out.
            Task<int> Count<T>() where T : class => _context.Set<T>().CountAsync(
                e => EF.Property<DateTime>(e, "CreationDate") >= request.From && EF.Property<DateTime>(e, "CreationDate") <= request.To, cancellationToken);
            // The counts are awaited one after another, which EF Core requires, since a single
            // DbContext does not allow several operations to run at once.
            var report = new AnalyticsReport
            {
                Name = request.Name, From = request.From, To = request.To, Users = await Count<User>(), Projects = await Count<Project>(),
                ProductQuotes = await Count<ProductQuote>(), EngineeringProposals = await Count<EngineeringProposal>(),
                ProjectCalculations = await Count<ProjectCalculation>(), LibraryItems = await Count<DetailItem>(), CreationDate = Clock.Now
            };
            _context.Add(report);
            await _context.SaveChangesAsync(cancellationToken);

            return report;
        }
    }

    /// <summary>
    /// Carries only the Id; DeleteCommandHandler answers false when no report matched it.
    /// </summary>
    public class DeleteReportCommand : IRequest<bool>
    {
        public DeleteReportCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }
}
