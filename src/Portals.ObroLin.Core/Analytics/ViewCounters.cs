using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Analytics
{
    /// <summary>
    /// Daily view counters kept by the tracker: one row per entity (and operation type) per day.
    /// </summary>
    public abstract class ViewCounter : Entity
    {
        public DateTime Date { get; set; }
        public int Count { get; set; }
    }

    public class ProjectViews : ViewCounter
    {
        public Guid ProjectId { get; set; }
    }

    public class ProductQuoteViews : ViewCounter
    {
        public Guid ProductQuoteId { get; set; }
    }

    public class EngineeringProposalViews : ViewCounter
    {
        public Guid EngineeringProposalId { get; set; }
    }

    public class DetailItemViews : ViewCounter
    {
        public Guid DetailItemId { get; set; }
        public EntityOperationType OperationType { get; set; }
    }

    public enum EntityOperationType
    {
        View,
        Download
    }
}
