/*
 * A detail library entry: a named, described file in a category, stored with its path, file name,
 * file type and creation date.
 */
using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.DetailLibrary.Entities
{
    public class DetailItem : Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid CategoryId { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
