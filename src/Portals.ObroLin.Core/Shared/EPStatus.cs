/*
 * Status values for engineering proposals; only InProgress ones feed the work-in-progress list.
 */
namespace Portals.ObroLin.Core.Shared
{
    public enum EPStatus
    {
        New,
        InProgress,
        Completed,
        Cancelled
    }
}
