/*
 * Carries the Id of a detail item to delete; the request answers with a bool.
 */
using System;
using MediatR;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class DeleteDetailItemCommand : IRequest<bool>
    {
        public DeleteDetailItemCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }
}
