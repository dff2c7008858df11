using System;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Logging
{
    /// <summary>
    /// One added, modified or deleted entity of a save: Changed holds its values as JSON.
    /// </summary>
    public class AutoHistory : Entity
    {
        public Guid RowId { get; set; }
        public string TableName { get; set; }
        public string Changed { get; set; }
        public EntityState Kind { get; set; }
        public DateTime Created { get; set; }
    }
}
