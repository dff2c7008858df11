/*
 * Summarises one engineer's engineering proposals: the engineer in MiniUserDto form, the proposal
 * count, a count per EPStatus and the summed proposal value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.Shared;
using Portals.ObroLin.Core.SubDomain.Queries.Authentication;

namespace Portals.ObroLin.Core.SubDomain.Queries.Dashboards.EngineerPerformance
{
    public class EngineerPerformanceDto
    {
        public MiniUserDto Engineer { get; set; }
        public int TotalProposals { get; set; }
        public Dictionary<EPStatus, int> Statuses { get; set; }
        public decimal TotalValue { get; set; }

        public static EngineerPerformanceDto FromDomain(User engineer, IList<EngineeringProposal> proposals)
        {
            // Statuses gets one key for every EPStatus value, including those with zero counts.
            // For three proposals where two share a status and one has another, those keys hold 2
            // and 1 and all the rest hold 0.
            return new EngineerPerformanceDto
            {
                Engineer = MiniUserDto.FromDomain(engineer), TotalProposals = proposals.Count,
                Statuses = Enum.GetValues<EPStatus>().ToDictionary(status => status, status => proposals.Count(proposal => proposal.Status == status)),
                TotalValue = proposals.Sum(proposal => proposal.Value)
            };
        }
    }
}
