/*
 * Carries the Id of a project to delete; the request answers with a bool.
 */
using System;
using MediatR;

namespace Portals.ObroLin.Core.SubDomain.Commands.Projects
{
    public class DeleteProjectCommand : IRequest<bool>
    {
        public DeleteProjectCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }
}
