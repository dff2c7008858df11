/*
 * Optional library filters that narrow a DetailItem query by name fragment and by category. When
 * both are set, the conditions combine with AND.
 */
using System;
using System.Linq;
using Portals.ObroLin.Core.DetailLibrary.Entities;

namespace Portals.ObroLin.Core.SubDomain.Queries.Library
{
    public class FilterParams
    {
        public string Term { get; set; }
        public Guid? CategoryId { get; set; }

        /// <summary>
        /// A null filter, or a null or empty Term together with a null CategoryId, returns items
        /// unchanged. Filtering only composes the query; nothing is read here.
        /// </summary>
        public static IQueryable<DetailItem> Apply(IQueryable<DetailItem> items, FilterParams filter)
        {
            if (!string.IsNullOrEmpty(filter?.Term))
            {
                items = items.Where(item => item.Name.Contains(filter.Term));
            }

            if (filter?.CategoryId != null)
            {
                items = items.Where(item => item.CategoryId == filter.CategoryId);
            }

            return items;
        }
    }
}
