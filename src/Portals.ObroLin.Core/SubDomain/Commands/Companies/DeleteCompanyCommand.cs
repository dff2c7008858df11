/*
 * Deletes a company, but refuses while any user still belongs to it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Domain.CQRS;

namespace Portals.ObroLin.Core.SubDomain.Commands.Companies
{
    public class DeleteCompanyCommand : IRequest<CommandResult>
    {
        public DeleteCompanyCommand(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    public class DeleteCompanyCommandHandler : IRequestHandler<DeleteCompanyCommand, CommandResult>
    {
        private readonly ObroLinDbContext _context;

        public DeleteCompanyCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<CommandResult> Handle(DeleteCompanyCommand request, CancellationToken cancellationToken)
        {
            // The guard keeps users from pointing at a missing company; a single linked user
            // blocks the delete.
            if (await _context.Users.AnyAsync(user => user.CompanyId == request.Id, cancellationToken))
            {
                return CommandResult.Failure(new[] {"Users belong to the company"});
            }

            // Removing through a query leaves nothing to remove for an unknown Id, and the command
            // still reports success.
            _context.Companies.RemoveRange(_context.Companies.Where(company => company.Id == request.Id));
            await _context.SaveChangesAsync();
            return CommandResult.Success();
        }
    }
}
