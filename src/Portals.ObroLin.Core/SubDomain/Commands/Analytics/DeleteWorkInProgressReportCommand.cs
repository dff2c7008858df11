using System;
using MediatR;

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
}
