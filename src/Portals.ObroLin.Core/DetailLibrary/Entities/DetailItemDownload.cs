using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.DetailLibrary.Entities
{
    /// <summary>
    /// One row per download of an item by a user; it goes with the item.
    /// </summary>
    public class DetailItemDownload : Entity
    {
        public Guid UserId { get; set; }
        public Guid DetailItemId { get; set; }
        public DetailItem DetailItem { get; set; }
        public DateTime Date { get; set; }
    }
}
