/*
 * Date helpers that find the start of a week or a month, and a remove-many for collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portals.ObroLin.SharedKernel.Extensions
{
    public static class Extensions
    {
        public static DateTime GetWeekStart(this DateTime date)
        {
            // Weeks start on Monday: Sunday (0) steps back (0+6)%7 = 6 days, and Wednesday (3)
            // steps back 2.
            return date.Date.AddDays(-(((int) date.DayOfWeek + 6) % 7));
        }

        public static DateTime GetMonthStart(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind);
        }

        public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // ToList comes first, so the items may be drawn from the collection itself.
            foreach (var item in items.ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
