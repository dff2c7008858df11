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
    public class DeactivateUserCommand : IRequest<CommandResult>
    {
        public DeactivateUserCommand(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    public class DeactivateUserCommandHandler : IRequestHandler<DeactivateUserCommand, CommandResult>
    {
        private readonly UserManager<User> _userManager;

        public DeactivateUserCommandHandler(UserManager<User> userManager)
        {
            _userManager = userManager;
        }

        public async Task<CommandResult> Handle(DeactivateUserCommand request, CancellationToken cancellationToken)
        {
            var user = await _userManager.FindByIdAsync(request.Id.ToString()) ?? throw new UserException("User not found");
            user.IsEnabled = false;
            await _userManager.UpdateAsync(user);
            return CommandResult.Success();
        }
    }
}
