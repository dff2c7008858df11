/*
 * Holds a project's contact details, status, three iframe codes, value and assignees. The main
 * assignee is a user in AssignedTo; the others are ProjectAssignee rows in OtherAssignees.
 * UpdateValues overwrites every scalar from its arguments, then reconciles OtherAssignees with the
 * given array by Id: removals first, then in-place updates or additions. The matching only sees
 * the assignees the collection already holds, so it must be filled before the call, or inputs with
 * existing ids are added as new rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.Entities;
using Portals.ObroLin.SharedKernel.Extensions;

namespace Portals.ObroLin.Core.Projects
{
    public class Project : Entity
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string ProjectName { get; set; }
        public string Phone { get; set; }
        public string Status { get; set; }
        public string IframeCode1 { get; set; }
        public string IframeCode2 { get; set; }
        public string IframeCode3 { get; set; }
        public decimal Value { get; set; }
        public string PanelTicketDirectoryIFrame { get; set; }
        public DateTime CreationDate { get; set; }
        public Guid? AssignedToId { get; set; }
        public User AssignedTo { get; set; }
        /// <summary>
        /// Starts empty, so a new project can be reconciled without a null check.
        /// </summary>
        public ICollection<ProjectAssignee> OtherAssignees { get; set; } = new List<ProjectAssignee>();

        /// <summary>
        /// Replaces the values and assignees. An assignee whose id is already on the project is updated in place (a
        /// second tracked instance with the same key would throw); the others are added, and the missing ones removed.
        /// </summary>
        public void UpdateValues(string firstName, string lastName, string email, string companyName, string projectName, string phone, string status,
            string iframeCode1, string iframeCode2, string iframeCode3, decimal value, string panelTicketDirectoryIFrame, User assignedTo,
            ProjectAssignee[] otherAssignees)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            CompanyName = companyName;
            ProjectName = projectName;
            Phone = phone;
            Status = status;
            IframeCode1 = iframeCode1;
            IframeCode2 = iframeCode2;
            IframeCode3 = iframeCode3;
            Value = value;
            PanelTicketDirectoryIFrame = panelTicketDirectoryIFrame;
            AssignedTo = assignedTo;

            // Matched against the assignees held before this call only: the new ones all come with an empty id.
            var current = OtherAssignees.ToList();
            // Keeps any current assignee whose Id appears in the input. For example, current {A,
            // B} with input {B', new} removes A, updates B from B', and adds new. The array must
            // not be null.
            OtherAssignees.RemoveRange(current.Where(assignee => otherAssignees.All(other => other.Id != assignee.Id)));
            foreach (var assignee in otherAssignees)
            {
                // If the input repeats an existing Id, each copy updates the same row, so the last
                // copy's values stay.
                var existing = current.FirstOrDefault(other => other.Id == assignee.Id);
                if (existing == null)
                {
                    // The input instance itself joins the collection; it is not copied.
                    OtherAssignees.Add(assignee);
                    continue;
                }

                // UserId is copied along with the details, so an assignee can switch between a
                // linked user and plain contact details.
                existing.UserId = assignee.UserId;
                existing.FirstName = assignee.FirstName;
                existing.LastName = assignee.LastName;
                existing.Email = assignee.Email;
                existing.CompanyName = assignee.CompanyName;
                existing.Phone = assignee.Phone;
            }
        }
    }
}
