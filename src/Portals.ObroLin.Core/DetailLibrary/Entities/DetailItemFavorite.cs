using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.DetailLibrary.Entities
{
    /// <summary>
    /// A user's favorite item; it goes with the item.
    /// </summary>
    public class DetailItemFavorite : Entity
    {
        public Guid UserId { get; set; }
        public Guid DetailItemId { get; set; }
        public DetailItem DetailItem { get; set; }
        public DateTime Date { get; set; }
    }
}
