using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Commands.Projects
{
    public class DeleteProjectCommand : IRequest<bool>
    {
        public DeleteProjectCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }

    public class DeleteProjectCommandHandler : IRequestHandler<DeleteProjectCommand, bool>
    {
        private readonly ObroLinDbContext _context;

        public DeleteProjectCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// False when there is no such project; its assignees go with it.
        /// </summary>
        public async Task<bool> Handle(DeleteProjectCommand request, CancellationToken cancellationToken)
        {
            var project = await _context.Projects.FindAsync(request.Id);
            if (project == null)
            {
                return false;
            }

            _context.Projects.Remove(project);
            await _context.SaveChangesAsync();
            return true;
        }
    }
}
