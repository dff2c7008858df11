/*
 * A named, dated report of work-in-progress lines. Total sums each line's Value on every read, so
 * Lines must be set before Total is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.Analytics
{
    public class WorkInProgressReport : Entity
    {
        public string Name { get; set; }
        public DateTime CreationDate { get; set; }
        public List<WorkInProgressLine> Lines { get; set; }
        public decimal Total => Lines.Sum(line => line.Value);
    }
}
