/*
 * Searches users by an optional term and returns full UserDto records, including roles and company
 * details. The static Matching predicate is shared with the mini-user query, so changing it
 * changes both listings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.Repositories;

namespace Portals.ObroLin.Core.SubDomain.Queries.Authentication
{
    public class GetAllUsersQuery : IRequest<IList<UserDto>>
    {
        public string Term { get; set; }

        /// <summary>
        /// The predicate is built as an expression tree rather than a delegate, so the repository
        /// receives a predicate it can inspect. Term is captured, and when it is null the first
        /// test short-circuits so every user matches.
        /// </summary>
        public static Expression<Func<User, bool>> Matching(string term)
        {
            return user => term == null || user.FirstName.Contains(term) || user.LastName.Contains(term) || user.Email.Contains(term);
        }
    }

    public class GetAllUsersQueryHandler : IRequestHandler<GetAllUsersQuery, IList<UserDto>>
    {
        private readonly IRepository<User> _users;

        public GetAllUsersQueryHandler(IRepository<User> users)
        {
            _users = users;
        }

        public async Task<IList<UserDto>> Handle(GetAllUsersQuery request, CancellationToken cancellationToken)
        {
            return (await _users.GetAllAsync(GetAllUsersQuery.Matching(request.Term))).Select(UserDto.FromDomain).ToList();
        }
    }
}
