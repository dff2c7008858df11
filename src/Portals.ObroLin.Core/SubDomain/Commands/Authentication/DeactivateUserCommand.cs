/*
 * Disabling goes through ActivateUserCommandHandler's SetEnabled with false and returns success.
 */
using System;
using MediatR;
using Portals.ObroLin.SharedKernel.Domain.CQRS;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    /// <summary>
    /// Handled with ActivateUserCommand.
    /// </summary>
    public class DeactivateUserCommand : IRequest<CommandResult>
    {
        public DeactivateUserCommand(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }
}
