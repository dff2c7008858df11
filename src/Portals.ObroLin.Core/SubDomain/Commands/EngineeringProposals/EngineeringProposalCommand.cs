/*
 * Shared fields of the create and update proposal requests. Apply copies them onto an
 * EngineeringProposal, so both handlers write the same set of fields.
 */
using System;
using Portals.ObroLin.Core.EngineeringProposals;

namespace Portals.ObroLin.Core.SubDomain.Commands.EngineeringProposals
{
    public abstract class EngineeringProposalCommand
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }
        public string ProjectName { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public Guid? AssignedToId { get; set; }

        /// <summary>
        /// Each listed field is overwritten even when the request value is null or zero. An update
        /// that leaves out a field clears it. Status and CreationDate are not touched.
        /// </summary>
        public void Apply(EngineeringProposal proposal)
        {
            proposal.FirstName = FirstName;
            proposal.LastName = LastName;
            proposal.Email = Email;
            proposal.CompanyName = CompanyName;
            proposal.Phone = Phone;
            proposal.ProjectName = ProjectName;
            proposal.Description = Description;
            proposal.Value = Value;
            proposal.AssignedToId = AssignedToId;
        }
    }
}
