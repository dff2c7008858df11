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

    public class ActivateUserCommandHandler : IRequestHandler<ActivateUserCommand, CommandResult>
    {
        private readonly UserManager<User> _userManager;

        public ActivateUserCommandHandler(UserManager<User> userManager)
        {
            _userManager = userManager;
        }

        public async Task<CommandResult> Handle(ActivateUserCommand request, CancellationToken cancellationToken)
        {
            var user = await _userManager.FindByIdAsync(request.Id.ToString()) ?? throw new UserException("User not found");
            user.IsEnabled = true;
            await _userManager.UpdateAsync(user);
            return CommandResult.Success();
        }
    }
}
