/*
 * Current time in UTC; Today is that date at midnight.
 */
using System;

namespace Portals.ObroLin.SharedKernel.Timing
{
    public static class Clock
    {
        public static DateTime Now => DateTime.UtcNow;

        public static DateTime Today => Now.Date;
    }
}
