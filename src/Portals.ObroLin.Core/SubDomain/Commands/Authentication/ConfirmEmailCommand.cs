/*
 * Marks a user's email address as confirmed by user Id through UserManager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.CQRS;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    public class ConfirmEmailCommand : IRequest<CommandResult>
    {
        public Guid Id { get; set; }
    }

    public class ConfirmEmailCommandHandler : IRequestHandler<ConfirmEmailCommand, CommandResult>
    {
        private readonly UserManager<User> _userManager;

        public ConfirmEmailCommandHandler(UserManager<User> userManager)
        {
            _userManager = userManager;
        }

        public async Task<CommandResult> Handle(ConfirmEmailCommand request, CancellationToken cancellationToken)
        {
            var user = await _userManager.FindByIdAsync(request.Id.ToString());
            // A missing user comes back as a failure result instead of an exception.
            if (user == null)
            {
                return CommandResult.Failure(new[] {"User not found"});
            }

            // Setting the flag directly skips any confirmation token check.
            user.EmailConfirmed = true;
            await _userManager.UpdateAsync(user);
            return CommandResult.Success();
        }
    }
}
