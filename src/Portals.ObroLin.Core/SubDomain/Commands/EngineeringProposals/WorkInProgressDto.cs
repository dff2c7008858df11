/*
 * Holds work-in-progress lines; Total re-sums every line's Value on each read and throws if Lines
 * is null.
 */
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.EngineeringProposals;

namespace Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals
{
    public class WorkInProgressDto
    {
        public List<WorkInProgressLine> Lines { get; set; }
        public decimal Total => Lines.Sum(line => line.Value);
    }
}
