/*
 * Finishes a registration started from an invitation. The handler checks that the two passwords
 * match and finds every invitation carrying the token. It reuses a user already linked to one of
 * them, or else builds a new user from the invitation details. It then sets the title, the
 * confirmed email and the address, and gives the user a password. Finally it links all matching
 * invitations to that user.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Authentication.ValueObjects;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Domain.CQRS;
using Portals.ObroLin.SharedKernel.Exceptions;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Authentication
{
    public class CompleteRegistrationCommand : IRequest<CommandResult>
    {
        public string Token { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Title { get; set; }
        public AddressDto Address { get; set; }
    }

    public class CompleteRegistrationCommandHandler : IRequestHandler<CompleteRegistrationCommand, CommandResult>
    {
        private readonly ObroLinDbContext _context;
        private readonly UserManager<User> _userManager;

        public CompleteRegistrationCommandHandler(ObroLinDbContext context, UserManager<User> userManager)
        {
            _context = context;
            _userManager = userManager;
        }

        public async Task<CommandResult> Handle(CompleteRegistrationCommand request, CancellationToken cancellationToken)
        {
            // The mismatch check runs before any database access, so a bad pair of passwords never
            // touches the invitations.
            if (request.Password != request.ConfirmPassword)
            {
                return CommandResult.Failure(new[] {"The passwords differ"});
            }

            // All invitations with this token are loaded, because more than one can share it and
            // each of them gets linked below.
            var invitations = await _context.UserInvitations.Where(i => i.Token == request.Token).ToListAsync(cancellationToken);
            // No matching invitation throws UserException instead of returning a failure.
            var invitation = invitations.FirstOrDefault() ?? throw new UserException("Invitation not found");
            // The first invitation that has a linked User decides which account is used. The new
            // user built otherwise has no Id yet, which the branch below depends on.
            var user = invitations.Select(i => i.User).FirstOrDefault(u => u != null) ?? new User
            {
                Email = invitation.Email, UserName = invitation.Email, FirstName = invitation.FirstName, LastName = invitation.LastName,
                IsEnabled = true, CreationDate = Clock.Now
            };
            var address = request.Address;
            // Title is overwritten even when the request leaves it null.
            user.Title = request.Title;
            // Reaching this point through the emailed token is what marks the email as confirmed.
            user.EmailConfirmed = true;
            // A null Address clears any address the user already had, and a present one replaces
            // it as a whole.
            user.Address = address == null ? null : new Address
            {
                Phone = address.Phone, Fax = address.Fax, Address1 = address.Address1, Address2 = address.Address2, CountryId = address.CountryId,
                StateId = address.StateId, CityName = address.CityName, ZipCode = address.ZipCode
            };

            // A Guid.Empty Id marks a user built just now, which is created together with the
            // password. A user that already exists gets the password added instead. Identity's
            // AddPasswordAsync fails when a password is already set, so completing a second time
            // for a linked user returns that failure.
            var result = user.Id == Guid.Empty
                ? await _userManager.CreateAsync(user, request.Password)
                : await _userManager.AddPasswordAsync(user, request.Password);
            if (!result.Succeeded)
            {
                return CommandResult.Failure(result.Errors.Select(e => e.Description));
            }

            // Each matching invitation gets the user's Id, so a later lookup by the same token
            // finds this account.
            invitations.ForEach(i => i.UserId = user.Id);
            await _context.SaveChangesAsync();
            return CommandResult.Success();
        }
    }
}
