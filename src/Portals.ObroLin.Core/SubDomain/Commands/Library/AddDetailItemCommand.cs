/*
 * Creates a detail library item from a name, description, category and file metadata, and returns
 * the new Id. ApplyTo copies the six command fields onto a DetailItem. The update command derives
 * from this class and reuses ApplyTo, so a field added here reaches both create and update. The
 * handler stamps CreationDate from Clock.Now before copying, then adds, saves and returns the Id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.SubDomain.Commands.Library
{
    public class AddDetailItemCommand : IRequest<Guid>
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid CategoryId { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }

        /// <summary>
        /// Overwrites every copied field, null ones included, so callers must send all values;
        /// fields it does not set, such as CreationDate and Id, keep what the item already held.
        /// </summary>
        public DetailItem ApplyTo(DetailItem item)
        {
            item.Name = Name;
            item.Description = Description;
            item.CategoryId = CategoryId;
            item.FilePath = FilePath;
            item.FileName = FileName;
            item.FileType = FileType;
            return item;
        }
    }

    public class AddDetailItemCommandHandler : IRequestHandler<AddDetailItemCommand, Guid>
    {
        private readonly ObroLinDbContext _context;

        public AddDetailItemCommandHandler(ObroLinDbContext context)
        {
            _context = context;
        }

        public async Task<Guid> Handle(AddDetailItemCommand request, CancellationToken cancellationToken)
        {
            var item = request.ApplyTo(new DetailItem {CreationDate = Clock.Now});
            _context.DetailItems.Add(item);
            await _context.SaveChangesAsync();
            return item.Id;
        }
    }
}
