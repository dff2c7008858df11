using System;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Analytics
{
    /// <summary>
    /// The rows of each kind created from From to To (both included) when the report was saved.
    /// </summary>
    public class AnalyticsReport : Entity
    {
        public string Name { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public int Users { get; set; }
        public int Projects { get; set; }
        public int ProductQuotes { get; set; }
        public int EngineeringProposals { get; set; }
        public int ProjectCalculations { get; set; }
        public int LibraryItems { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
