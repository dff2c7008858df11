using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class UpdateDetailItemCommand : IRequest<DetailItem>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid CategoryId { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
    }

    public class UpdateDetailItemCommandHandler : IRequestHandler<UpdateDetailItemCommand, DetailItem>
    {
        private readonly ObroLinDbContext _context;

        public UpdateDetailItemCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<DetailItem> Handle(UpdateDetailItemCommand request, CancellationToken cancellationToken)
        {
            var item = await _context.DetailItems.FindAsync(request.Id) ?? throw new UserException("Detail item not found");
            item.Name = request.Name;
            item.Description = request.Description;
            item.CategoryId = request.CategoryId;
            item.FilePath = request.FilePath;
            item.FileName = request.FileName;
            item.FileType = request.FileType;
            await _context.SaveChangesAsync();
            return item;
        }
    }
}
