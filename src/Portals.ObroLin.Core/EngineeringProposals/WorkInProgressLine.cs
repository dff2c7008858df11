/*
 * One row of a work-in-progress report: project, engineer name, status and value.
 */
using Portals.ObroLin.Core.Shared;

namespace Portals.ObroLin.Core.EngineeringProposals
{
    public class WorkInProgressLine
    {
        public string ProjectName { get; set; }
        public string Engineer { get; set; }
        public EPStatus Status { get; set; }
        public decimal Value { get; set; }
    }
}
