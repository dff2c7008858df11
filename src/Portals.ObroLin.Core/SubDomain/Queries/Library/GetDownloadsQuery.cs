/*
 * Request for the current user's downloaded detail items, narrowed by the same FilterParams rules
 * as the full library listing.
 */
using System.Collections.Generic;
using MediatR;
using Portals.ObroLin.Core.DetailLibrary.Entities;

namespace Portals.ObroLin.Core.SubDomain.Queries.Library
{
    /// <summary>
    /// Handled with GetFavoritesQuery.
    /// </summary>
    public class GetDownloadsQuery : IRequest<List<DetailItem>>
    {
        public FilterParams FilterParams { get; set; }
    }
}
