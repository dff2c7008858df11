/*
 * Creates a user account on behalf of someone else and sends that person an invitation to finish
 * registering. The handler creates the user without a password and assigns the requested roles. It
 * then saves a UserInvitation linked to the new user and queues an email whose link carries the
 * invitation token. CompleteRegistrationCommand later uses that token to set the password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Communication.Repositories;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;
using Portals.ObroLin.SharedKernel.Communication.Email;
using Portals.ObroLin.SharedKernel.Domain.CQRS;
using Portals.ObroLin.SharedKernel.Jobs;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    public class AddUserCommand : IRequest<CommandResult>
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid? CompanyId { get; set; }
        /// <summary>
        /// Starts as an empty list, so a request that leaves out roles adds none.
        /// </summary>
        public IList<string> Roles { get; set; } = new List<string>();
        public bool IsInvestor { get; set; }
        public bool IsCompanyAdmin { get; set; }
    }

    public class AddUserCommandHandler : IRequestHandler<AddUserCommand, CommandResult>
    {
        private readonly ObroLinDbContext _context;
        private readonly UserManager<User> _userManager;
        private readonly IJobManager _jobManager;
        private readonly IEmailTemplateRepository _templates;
        private readonly ICurrentUserIdentity _identity;

        public AddUserCommandHandler(ObroLinDbContext context, UserManager<User> userManager, IJobManager jobManager,
            IEmailTemplateRepository templates, ICurrentUserIdentity identity)
        {
            _context = context;
            _userManager = userManager;
            _jobManager = jobManager;
            _templates = templates;
            _identity = identity;
        }

        /// <summary>
        /// Steps run in a fixed order: create the user, add the roles, save the invitation, then
        /// queue the email. The email is queued only after every earlier step has succeeded.
        /// </summary>
        public async Task<CommandResult> Handle(AddUserCommand request, CancellationToken cancellationToken)
        {
            // The email address doubles as the user name. The company is looked up by CompanyId
            // and attached as a navigation, and the new account starts enabled.
            var user = new User
            {
                Email = request.Email, UserName = request.Email, FirstName = request.FirstName, LastName = request.LastName,
                Company = await _context.Companies.FindAsync(request.CompanyId), IsInvestor = request.IsInvestor,
                IsCompanyAdmin = request.IsCompanyAdmin, IsEnabled = true, CreationDate = Clock.Now
            };
            // No password is given here, so the account has none until
            // CompleteRegistrationCommandHandler adds one with AddPasswordAsync.
            var result = await _userManager.CreateAsync(user);
            // Roles are added only when creation succeeded. A failure at either step ends up in
            // the same check below.
            if (result.Succeeded)
            {
                result = await _userManager.AddToRolesAsync(user, request.Roles);
            }

            if (!result.Succeeded)
            {
                // The Identity error descriptions are passed back as the failure messages.
                return CommandResult.Failure(result.Errors.Select(e => e.Description));
            }

            // Linking the invitation to User lets registration reuse this account instead of
            // creating a second one.
            var invitation = new UserInvitation
            {
                Email = user.Email, FirstName = user.FirstName, LastName = user.LastName, CompanyName = user.Company?.Name, User = user
            };
            _context.UserInvitations.Add(invitation);
            await _context.SaveChangesAsync();

            // The link points to the complete-registration route with the invitation Token as its
            // last segment.
            var values = new Dictionary<string, string>
            {
                {"name", user.FirstName}, {"link", _identity.GetAbsoluteUrl($"auth/complete-registration/{invitation.Token}", null)}
            };
            // The email is queued on the job manager instead of being sent inline. The
            // "user_invitation" template is filled with the "name" and "link" values.
            _jobManager.Enqueue(new EmailMessage("Invitation to the portal", await _templates.GetByNameAsync("user_invitation"), values,
                new EmailAddress(user.Email, $"{user.FirstName} {user.LastName}")));
            return CommandResult.Success();
        }
    }
}
