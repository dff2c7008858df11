using Portals.ObroLin.Core.Shared;

namespace Portals.ObroLin.Core.EngineeringProposals
{
    /// <summary>
    /// One proposal in progress, as a work-in-progress report shows it.
    /// </summary>
    public class WorkInProgressLine
    {
        public string ProjectName { get; set; }
        public string Engineer { get; set; }
        public EPStatus Status { get; set; }
        public decimal Value { get; set; }
    }
}
