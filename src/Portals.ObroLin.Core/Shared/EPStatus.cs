namespace Portals.ObroLin.Core.Shared
{
    /// <summary>
    /// Workflow status shared by engineering proposals and product quotes.
    /// </summary>
    public enum EPStatus
    {
        New,
        InProgress,
        Completed,
        Cancelled
    }
}
