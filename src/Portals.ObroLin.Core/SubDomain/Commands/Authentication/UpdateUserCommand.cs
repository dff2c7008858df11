/*
 * Updates a user's profile flags, company and roles. The handler loads the user, overwrites the
 * profile fields and brings the role set in line with the request by working out the difference in
 * both directions. There is no separate UpdateAsync call, because UserManager's role calls end by
 * updating the user, and that stores the field changes with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.CQRS;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    public class UpdateUserCommand : IRequest<CommandResult>
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid? CompanyId { get; set; }
        /// <summary>
        /// An empty list means the user ends up with no roles, since each current role is removed.
        /// </summary>
        public IList<string> Roles { get; set; } = new List<string>();
        public bool IsInvestor { get; set; }
        public bool IsCompanyAdmin { get; set; }
    }

    public class UpdateUserCommandHandler : IRequestHandler<UpdateUserCommand, CommandResult>
    {
        private readonly UserManager<User> _userManager;

        public UpdateUserCommandHandler(UserManager<User> userManager)
        {
            _userManager = userManager;
        }

        public async Task<CommandResult> Handle(UpdateUserCommand request, CancellationToken cancellationToken)
        {
            var user = await _userManager.FindByIdAsync(request.Id.ToString());
            if (user == null)
            {
                return CommandResult.Failure(new[] {"User not found"});
            }

            user.FirstName = request.FirstName;
            user.LastName = request.LastName;
            // Only the foreign key is set here, whereas AddUserCommandHandler attaches a Company
            // object. A null CompanyId detaches the user from any company.
            user.CompanyId = request.CompanyId;
            user.IsInvestor = request.IsInvestor;
            user.IsCompanyAdmin = request.IsCompanyAdmin;
            // Only the difference is applied. With current roles Admin and Sales and requested
            // Sales and Engineer, Admin is removed, Engineer is added and Sales is left alone.
            var roles = await _userManager.GetRolesAsync(user);
            var result = await _userManager.RemoveFromRolesAsync(user, roles.Except(request.Roles));
            // Roles are added only after the removal succeeded. A failed removal skips the add and
            // is reported below.
            if (result.Succeeded)
            {
                result = await _userManager.AddToRolesAsync(user, request.Roles.Except(roles));
            }

            return result.Succeeded ? CommandResult.Success() : CommandResult.Failure(result.Errors.Select(e => e.Description));
        }
    }
}
