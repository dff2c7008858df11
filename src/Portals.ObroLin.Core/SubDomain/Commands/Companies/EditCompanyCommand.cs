/*
 * Renames a company and changes its type by Id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Domain.CQRS;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.Companies
{
    public class EditCompanyCommand : IRequest<CommandResult>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public CompanyType CompanyType { get; set; }
    }

    public class EditCompanyCommandHandler : IRequestHandler<EditCompanyCommand, CommandResult>
    {
        private readonly ObroLinDbContext _context;

        public EditCompanyCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<CommandResult> Handle(EditCompanyCommand request, CancellationToken cancellationToken)
        {
            // FindAsync returns a tracked entity, so the assignments below are saved without
            // calling Update. An unknown Id throws UserException.
            var company = await _context.Companies.FindAsync(request.Id) ?? throw new UserException("Company not found");
            company.Name = request.Name;
            company.CompanyType = request.CompanyType;
            await _context.SaveChangesAsync();
            return CommandResult.Success();
        }
    }
}
