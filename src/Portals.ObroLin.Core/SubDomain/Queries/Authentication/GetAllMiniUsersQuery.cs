/*
 * Searches users by an optional term and returns them in the reduced MiniUserDto shape. The
 * handler reuses the predicate built by GetAllUsersQuery.Matching, so both user listings filter
 * identically, and it maps each match in memory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.Repositories;

namespace Portals.ObroLin.Core.SubDomain.Queries.Authentication
{
    public class GetAllMiniUsersQuery : IRequest<IList<MiniUserDto>>
    {
        public string Term { get; set; }
    }

    public class GetAllMiniUsersQueryHandler : IRequestHandler<GetAllMiniUsersQuery, IList<MiniUserDto>>
    {
        private readonly IRepository<User> _users;

        public GetAllMiniUsersQueryHandler(IRepository<User> users)
        {
            _users = users;
        }

        public async Task<IList<MiniUserDto>> Handle(GetAllMiniUsersQuery request, CancellationToken cancellationToken)
        {
            // A null Term matches every user, so the result is then the whole user set in summary
            // form.
            return (await _users.GetAllAsync(GetAllUsersQuery.Matching(request.Term))).Select(MiniUserDto.FromDomain).ToList();
        }
    }
}
