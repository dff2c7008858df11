/*
 * Starts a password reset for a registered email. The handler finds the user by email and asks
 * Identity for a reset token. It then queues an email whose link leads to the reset page with the
 * token and the email address. Nothing is changed on the user at this point.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Communication.Repositories;
using Portals.ObroLin.SharedKernel.Authentication;
using Portals.ObroLin.SharedKernel.Communication.Email;
using Portals.ObroLin.SharedKernel.Domain.CQRS;
using Portals.ObroLin.SharedKernel.Exceptions;
using Portals.ObroLin.SharedKernel.Jobs;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    public class SendForgotPasswordEmailCommand : IRequest<CommandResult>
    {
        public string Email { get; set; }
    }

    public class SendForgotPasswordEmailCommandHandler : IRequestHandler<SendForgotPasswordEmailCommand, CommandResult>
    {
        private readonly UserManager<User> _userManager;
        private readonly IJobManager _jobManager;
        private readonly IEmailTemplateRepository _templates;
        private readonly ICurrentUserIdentity _identity;

        public SendForgotPasswordEmailCommandHandler(UserManager<User> userManager, IJobManager jobManager, IEmailTemplateRepository templates,
            ICurrentUserIdentity identity)
        {
            _userManager = userManager;
            _jobManager = jobManager;
            _templates = templates;
            _identity = identity;
        }

        public async Task<CommandResult> Handle(SendForgotPasswordEmailCommand request, CancellationToken cancellationToken)
        {
            // An unregistered email throws UserException, so no email is queued.
            var user = await _userManager.FindByEmailAsync(request.Email) ?? throw new UserException("User not found");
            // The token comes from the password-reset token provider configured for UserManager,
            // and the reset page must send it back.
            var code = await _userManager.GeneratePasswordResetTokenAsync(user);
            var values = new Dictionary<string, string>
            {
                {"name", user.FirstName}, {"link", _identity.GetAbsoluteUrl("auth/reset-password", new {code, email = user.Email})}
            };
            // The message is queued on the job manager with the "forgot_password" template. The
            // command succeeds before the email is sent.
            _jobManager.Enqueue(new EmailMessage("Reset your password", await _templates.GetByNameAsync("forgot_password"), values,
                new EmailAddress(user.Email, $"{user.FirstName} {user.LastName}")));
            return CommandResult.Success();
        }
    }
}
