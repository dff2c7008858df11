/*
 * Request to delete one work-in-progress report by Id; DeleteCommandHandler answers it.
 */
using System;
using MediatR;

namespace Portals.ObroLin.Core.SubDomain.Commands.Analytics
{
    public class DeleteWorkInProgressReportCommand : IRequest<bool>
    {
        public DeleteWorkInProgressReportCommand(Guid id) => Id = id;

        public Guid Id { get; }
    }
}
