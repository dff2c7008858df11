/*
 * Flat view of an engineering proposal, copied field by field from the entity. Stored history
 * snapshots are also deserialized into this type, so its property names must keep matching the
 * JSON in AutoHistory.Changed.
 */
using System;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.Shared;

namespace Portals.ObroLin.Core.SubDomain.Queries.EngineeringProposals
{
    public class EngineeringProposalDto
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }
        public string ProjectName { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public Guid? AssignedToId { get; set; }
        public EPStatus Status { get; set; }
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// System.Text.Json matches names case-sensitively by default. Renaming a property here
        /// therefore makes that field come back at its default value from snapshots already stored.
        /// </summary>
        public static EngineeringProposalDto FromDomain(EngineeringProposal proposal)
        {
            return new EngineeringProposalDto
            {
                Id = proposal.Id, FirstName = proposal.FirstName, LastName = proposal.LastName, Email = proposal.Email, CompanyName = proposal.CompanyName,
                Phone = proposal.Phone, ProjectName = proposal.ProjectName, Description = proposal.Description, Value = proposal.Value,
                AssignedToId = proposal.AssignedToId, Status = proposal.Status, CreationDate = proposal.CreationDate
            };
        }
    }
}
