/*
 * Returns every project as a ProjectDto. All rows are loaded with no filter, paging or ordering,
 * and each is mapped in memory after the query completes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Queries.Projects
{
    public class GetAllProjectsQuery : IRequest<List<ProjectDto>>
    {
    }

    public class GetAllProjectsQueryHandler : IRequestHandler<GetAllProjectsQuery, List<ProjectDto>>
    {
        private readonly ObroLinDbContext _context;

        public GetAllProjectsQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<List<ProjectDto>> Handle(GetAllProjectsQuery request, CancellationToken cancellationToken)
        {
            // ProjectDto.FromDomain runs on entities already loaded, so it is not limited to what
            // EF Core can translate.
            return (await _context.Projects.ToListAsync(cancellationToken)).Select(ProjectDto.FromDomain).ToList();
        }
    }
}
