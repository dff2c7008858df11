/*
 * Looks up a user invitation by its token and returns it as a MiniUserDto. An unknown token raises
 * UserException instead of returning null.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Queries.Authentication
{
    public class GetUserInvitationByTokenQuery : IRequest<MiniUserDto>
    {
        public GetUserInvitationByTokenQuery(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class GetUserInvitationByTokenQueryHandler : IRequestHandler<GetUserInvitationByTokenQuery, MiniUserDto>
    {
        private readonly ObroLinDbContext _context;

        public GetUserInvitationByTokenQueryHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<MiniUserDto> Handle(GetUserInvitationByTokenQuery request, CancellationToken cancellationToken)
        {
            // Takes the first invitation whose token is exactly equal. If several share a token,
            // which one comes first is not fixed, because no ordering is applied.
            var invitation = await _context.UserInvitations.FirstOrDefaultAsync(i => i.Token == request.Token, cancellationToken);
            return MiniUserDto.FromUserInvitation(invitation ?? throw new UserException("Invitation not found"));
        }
    }
}
