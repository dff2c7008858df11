/*
 * Enables or disables a user account. One handler serves both ActivateUserCommand and
 * DeactivateUserCommand, and both routes lead to SetEnabled with a different flag. SetEnabled
 * loads the user through UserManager, sets IsEnabled and stores the change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.CQRS;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    public class ActivateUserCommand : IRequest<CommandResult>
    {
        public ActivateUserCommand(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    /// <summary>
    /// Registering this class for both request types keeps activation and deactivation in one code
    /// path.
    /// </summary>
    public class ActivateUserCommandHandler : IRequestHandler<ActivateUserCommand, CommandResult>, IRequestHandler<DeactivateUserCommand, CommandResult>
    {
        private readonly UserManager<User> _userManager;

        public ActivateUserCommandHandler(UserManager<User> userManager)
        {
            _userManager = userManager;
        }

        public Task<CommandResult> Handle(ActivateUserCommand request, CancellationToken cancellationToken) => SetEnabled(request.Id, true);

        public Task<CommandResult> Handle(DeactivateUserCommand request, CancellationToken cancellationToken) => SetEnabled(request.Id, false);

        private async Task<CommandResult> SetEnabled(Guid id, bool enabled)
        {
            // An unknown Id throws UserException instead of returning a failure result.
            var user = await _userManager.FindByIdAsync(id.ToString()) ?? throw new UserException("User not found");
            user.IsEnabled = enabled;
            await _userManager.UpdateAsync(user);
            // Success is returned whether or not the flag already had the requested value.
            return CommandResult.Success();
        }
    }
}
