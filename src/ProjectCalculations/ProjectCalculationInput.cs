/*
 * Defines the request body for saving a project calculation and the FluentValidation rules applied
 * to it. Checks are loose for partial saves and stricter when IsFullSubmission is set. The owner,
 * GC and factory info are each checked by the same user validator, unless that party's section is
 * held by reference.
 */
using System;
using Portals.ObroLin.Core.ProjectCalcuations;
using FluentValidation;

namespace Portals.ObroLin.API.ProjectCalculations
{
    public class ProjectCalculationInput
    {
        public Guid? Id { get; set; }
        public string ProjectName { get; set; }
        public ProjectCalculationOwner OwnerInfo { get; set; }
        public ProjectCalculationGC GCInfo { get; set; }
        public ProjectCalculationFactory FactoryInfo { get; set; }

        public OwnerSectionInput OwnerSection { get; set; }
        public GCSectionInput GCSection { get; set; }
        public FactorySectionInput FactorySection { get; set; }
        public SiteAndSubSectionInput SiteAndSubSection { get; set; }
        public OtherSectionInput OtherSection { get; set; }
        public ResultParameters ResultParameters { get; set; }
        
        /// <summary>
        /// Switches validation from draft mode, where most fields are optional, to a mode where the
        /// project name and party info are required.
        /// </summary>
        public bool IsFullSubmission { get; set; }
    }

    public class ProjectCalculationInputValidator : AbstractValidator<ProjectCalculationInput>
    {
        public ProjectCalculationInputValidator()
        {
            // The When condition covers both NotNull and NotEmpty, so a draft may omit the project
            // name entirely.
            this.RuleFor(_ => _.ProjectName)
                .NotNull()
                .NotEmpty()
                .When(c => c.IsFullSubmission)
                .WithMessage("Project name is required.");

            // Party info is validated on a full submission, or on a draft once an email is given,
            // but not when the section's Ownership is Reference. For example, a draft with an
            // owner email and a null OwnerSection compares null to Reference, finds them unequal,
            // and so runs the check.
            this.RuleFor(_ => _.OwnerInfo)
                .SetValidator(new ProjectCalculationUserValidator())
                .When(c => (c.IsFullSubmission || c.OwnerInfo?.Email != null) && c.OwnerSection?.Ownership != SectionOwnership.Reference)
                .WithMessage("Incomplete Owner info");

            this.RuleFor(_ => _.GCInfo)
                .SetValidator(new ProjectCalculationUserValidator())
                .When(c => (c.IsFullSubmission || c.GCInfo?.Email != null) && c.GCSection?.Ownership != SectionOwnership.Reference)
                .WithMessage("Incomplete GC info");

            this.RuleFor(_ => _.FactoryInfo)
                .SetValidator(new ProjectCalculationUserValidator())
                .When(c => (c.IsFullSubmission || c.FactoryInfo?.Email != null) && c.FactorySection?.Ownership != SectionOwnership.Reference)
                .WithMessage("Incomplete Factory info");
        }
    }

    public class ProjectCalculationUserValidator : AbstractValidator<ProjectCalculationUser>
    {
        public ProjectCalculationUserValidator()
        {
            // A party must be given either by an existing UserId or by a full set of invitation
            // fields. With no UserId, the email, first name, last name and company are all
            // required. With neither a UserId nor an email, the UserId rule fails.
            this.RuleFor(_ => _.UserId).NotNull().When(c => string.IsNullOrEmpty(c.Email));
            this.RuleFor(_ => _.Email).NotNull().NotEmpty().When(c => !c.UserId.HasValue);
            this.RuleFor(_ => _.FirstName).NotNull().NotEmpty().When(c => !c.UserId.HasValue);
            this.RuleFor(_ => _.LastName).NotNull().NotEmpty().When(c => !c.UserId.HasValue);
            this.RuleFor(_ => _.CompanyName).NotNull().NotEmpty().When(c => !c.UserId.HasValue);
        }
    }

    public class ProjectCalculationInputUser
    {
        /// <summary>
        /// UserId is non-nullable here, so a value that was never set reads as Guid.Empty rather
        /// than null.
        /// </summary>
        public Guid UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
    }
}
