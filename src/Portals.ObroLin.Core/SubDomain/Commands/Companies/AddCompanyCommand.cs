/*
 * Adds a company with the given name and type, and returns nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;

namespace Portals.ObroLin.Core.SubDomain.Commands.Companies
{
    public class AddCompanyCommand : IRequest
    {
        public string Name { get; set; }
        public CompanyType CompanyType { get; set; }
    }

    public class AddCompanyCommandHandler : IRequestHandler<AddCompanyCommand>
    {
        private readonly ObroLinDbContext _context;

        public AddCompanyCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task Handle(AddCompanyCommand request, CancellationToken cancellationToken)
        {
            // The name is stored as given, with no check against names already in use.
            _context.Companies.Add(new Company {Name = request.Name, CompanyType = request.CompanyType});
            await _context.SaveChangesAsync();
        }
    }
}
