/*
 * Aggregates one project calculation. It holds the five sections with their inputs and derived
 * outputs, the creator and the three parties (owner, GC and factory), the result and status, and
 * which parties may see results. GetEmpty builds a new calculation from property blueprints. The
 * role methods match a user to the creator or a party by id. UpdateResultParameters copies the
 * release flags and the realization percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.SharedKernel.Domain.Entities;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class ProjectCalculation : Entity
    {
        public string ProjectName { get; set; }
        public User Creator { get; set; }
        public ProjectCalculationOwner OwnerInfo { get; set; }
        public ProjectCalculationGC GCInfo { get; set; }
        public ProjectCalculationFactory FactoryInfo { get; set; }
        public OwnerSection OwnerSection { get; set; }
        public GCSection GCSection { get; set; }
        public FactorySection FactorySection { get; set; }
        public SiteAndSubSection SiteAndSubSection { get; set; }
        public OtherSection OtherSection { get; set; }
        public CalculationResult CalculationResult { get; set; }
        public ProjectCalculationStatus Status { get; set; }
        public DateTime CreationDate { get; set; }
        public bool ReleaseResultsToOwner { get; set; }
        public bool ReleaseResultsToGC { get; set; }
        public bool ReleaseResultsToFactory { get; set; }
        /// <summary>
        /// Starts at 100 for a new object; UpdateResultParameters overwrites it with whatever the
        /// caller sends.
        /// </summary>
        public decimal RealizationPercentage { get; set; } = 100;

        /// <summary>
        /// Section.Empty builds every section from the same blueprints. Parties, creator and result
        /// are left unset, so Status starts at Draft, the enum's default.
        /// </summary>
        public static ProjectCalculation GetEmpty(IEnumerable<PropertyBluePrint> bluePrints)
        {
            return new ProjectCalculation
            {
                CreationDate = Clock.Now,
                OwnerSection = Section.Empty<OwnerSection>(bluePrints),
                GCSection = Section.Empty<GCSection>(bluePrints),
                FactorySection = Section.Empty<FactorySection>(bluePrints),
                SiteAndSubSection = Section.Empty<SiteAndSubSection>(bluePrints),
                OtherSection = Section.Empty<OtherSection>(bluePrints)
            };
        }

        /// <summary>
        /// Compares ids, so it needs a non-null user; a missing creator gives false.
        /// </summary>
        public bool IsCreatorUser(User user) => Creator != null && Creator.Id == user.Id;

        /// <summary>
        /// OwnerInfo?.UserId is a Guid?, so a missing owner, or an owner that is only an invitation
        /// without a UserId, never matches.
        /// </summary>
        public bool IsOwnerUser(User user) => OwnerInfo?.UserId == user.Id;

        public bool IsGCUser(User user) => GCInfo?.UserId == user.Id;

        public bool IsFactoryUser(User user) => FactoryInfo?.UserId == user.Id;

        /// <summary>
        /// Roles come in the fixed order Admin, Creator, Owner, GC, Factory. An admin who created
        /// the calculation gets [Admin, Creator], and a user with no tie gets an empty list.
        /// </summary>
        public IEnumerable<ProjectCalculationActors> GetAllCurrentUserRoles(User user, bool isAdmin)
        {
            return new[]
                {
                    (isAdmin, ProjectCalculationActors.Admin), (IsCreatorUser(user), ProjectCalculationActors.Creator), (IsOwnerUser(user), ProjectCalculationActors.Owner),
                    (IsGCUser(user), ProjectCalculationActors.GC), (IsFactoryUser(user), ProjectCalculationActors.Factory)
                }
                .Where(role => role.Item1).Select(role => role.Item2).ToList();
        }

        public void UpdateResultParameters(ResultParameters parameters)
        {
            // A null argument leaves all four values unchanged.
            if (parameters == null)
            {
                return;
            }

            ReleaseResultsToOwner = parameters.ReleaseResultsToOwner;
            ReleaseResultsToGC = parameters.ReleaseResultsToGC;
            ReleaseResultsToFactory = parameters.ReleaseResultsToFactory;
            RealizationPercentage = parameters.RealizationPercentage;
        }
    }
}
