/*
 * Rebuilds the recorded history of one engineering proposal. Every AutoHistory row for the id is
 * read oldest first, and each row's Changed JSON becomes an EngineeringProposalDto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals
{
    public class GetEngineeringProposalSnapshotsByIdQuery : IRequest<List<EngineeringProposalDto>>
    {
        public GetEngineeringProposalSnapshotsByIdQuery(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class GetEngineeringProposalSnapshotsByIdQueryHandler : IRequestHandler<GetEngineeringProposalSnapshotsByIdQuery, List<EngineeringProposalDto>>
    {
        private readonly ObroLinDbContext _context;

        public GetEngineeringProposalSnapshotsByIdQueryHandler(ObroLinDbContext context) => _context = context;

        public async Task<List<EngineeringProposalDto>> Handle(GetEngineeringProposalSnapshotsByIdQuery request, CancellationToken cancellationToken)
        {
            // Rows are matched on RowId alone, with no table name test. They are sorted by Created
            // ascending, so the list reads from earliest to latest.
            var histories = await _context.AutoHistories.Where(history => history.RowId == request.Id).OrderBy(history => history.Created).ToListAsync(cancellationToken);

            // A Changed value of JSON null yields a null entry in the list.
            return histories.Select(history => JsonSerializer.Deserialize<EngineeringProposalDto>(history.Changed)).ToList();
        }
    }
}
