/*
 * Answers the request for one project by id: the handler looks the project up by primary key in
 * the shared ObroLinDbContext and maps it with ProjectDto.FromDomain.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Queries.Projects
{
    public class GetProjectByIdQuery : IRequest<ProjectDto>
    {
        public GetProjectByIdQuery(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class GetProjectByIdQueryHandler : IRequestHandler<GetProjectByIdQuery, ProjectDto>
    {
        private readonly ObroLinDbContext _context;

        public GetProjectByIdQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<ProjectDto> Handle(GetProjectByIdQuery request, CancellationToken cancellationToken)
        {
            // The coalescing throw runs before mapping, so FromDomain never sees null and an
            // unknown id surfaces as a UserException.
            return ProjectDto.FromDomain(await _context.Projects.FindAsync(request.Id) ?? throw new UserException("Project not found"));
        }
    }
}
