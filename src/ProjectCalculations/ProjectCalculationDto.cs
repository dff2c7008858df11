/*
 * Builds the API view of a project calculation for one requesting user, deciding which
 * role-specific sections that user may see. FromDomain first works out whether the user has full
 * access, then turns each party's contact info into a small user record. The owner, GC and factory
 * sections are filled only with full access or the matching role, and are otherwise left null. The
 * site, other and result sections are always filled, whatever the user's roles.
 */
using Portals.ObroLin.Core.ProjectCalcuations;
using System;
using System.Collections.Generic;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.SubDomain.Queries.Authentication;
using Portals.ObroLin.Core.SubDomain.Queries.ProjectCalculations;

namespace Portals.ObroLin.API.ProjectCalculations
{
    public class ProjectCalculationDto
    {
        public Guid Id { get; set; }
        public string ProjectName { get; set; }
        public UserDto Creator { get; set; }
        public MiniUserDto OwnerInfo { get; set; }
        public MiniUserDto GCInfo { get; set; }
        public MiniUserDto FactoryInfo { get; set; }
        public OwnerSectionDto OwnerSection { get; set; }
        public GCSectionDto GCSection { get; set; }
        public FactorySectionDto FactorySection { get; set; }
        public SiteAndSubSectionDto SiteAndSubSection { get; set; }
        public OtherSectionDto OtherSection { get; set; }
        public CalculationResultDto Result { get; set; }
        public DateTime StartDate { get; set; }
        public bool ReleaseResultsToOwner { get; set; }
        public bool ReleaseResultsToGC { get; set; }
        public bool ReleaseResultsToFactory { get; set; }
        public decimal RealizationPercentage { get; set; }
        /// <summary>
        /// Only FromDomain sets this flag, through the private setter. It tells the client whether
        /// every party section was included.
        /// </summary>
        public bool IsAdminOrCreator { get; private set; }
        public ProjectCalculationStatus Status { get; set; }
        /// <summary>
        /// Only FromDomain sets this; it holds the roles reported by the domain object for this
        /// user, taking admin status into account.
        /// </summary>
        public IEnumerable<ProjectCalculationActors> CurrentUserRoles { get; private set; }

        public static ProjectCalculationDto FromDomain(ProjectCalculation pc, bool isAdmin, User user, bool isEmptyProjectCalculation = false)
        {
            // Full access is granted when the calculation is empty, when the user is an admin, or
            // when the user created it. Any of the three is enough to expose all three party
            // sections.
            bool isAdminOrCreator = isEmptyProjectCalculation || isAdmin || pc.IsCreatorUser(user);

            var ownerInfo = pc.OwnerInfo;
            var gcInfo = pc.GCInfo;
            var factoryInfo = pc.FactoryInfo;

            // A missing party gives null. A party with no linked User is built from its invitation
            // data, such as an invited email that has not registered. A party with a linked User
            // is built from that registered account.
            var ownerInfoDto = (ownerInfo == null) ? default :
                             (ownerInfo.User == null ? MiniUserDto.FromUserInvitation(ownerInfo) : MiniUserDto.FromDomain(ownerInfo.User));
            var gcInfoDto = (gcInfo == null) ? default :
                             (gcInfo.User == null ? MiniUserDto.FromUserInvitation(gcInfo) : MiniUserDto.FromDomain(gcInfo.User));
            var factoryInfoDto = (factoryInfo == null) ? default :
                             (factoryInfo.User == null ? MiniUserDto.FromUserInvitation(factoryInfo) : MiniUserDto.FromDomain(factoryInfo.User));

            // Creator falls back to the requesting user when the calculation has none. An empty
            // calculation always reports FullyComplete, whatever its stored status.
            return new ProjectCalculationDto()
            {
                Id = pc.Id,
                ProjectName = pc.ProjectName,
                Creator = pc.Creator == null ? UserDto.FromDomain(user) : UserDto.FromDomain(pc.Creator),
                OwnerInfo = ownerInfoDto,
                GCInfo = gcInfoDto,
                FactoryInfo = factoryInfoDto,

                IsAdminOrCreator = isAdminOrCreator,
                OwnerSection = (isAdminOrCreator || pc.IsOwnerUser(user)) ? OwnerSectionDto.FromProjectCalculator(pc) : null,
                GCSection = (isAdminOrCreator || pc.IsGCUser(user)) ? GCSectionDto.FromDomain(pc.GCSection) : null,
                FactorySection = (isAdminOrCreator || pc.IsFactoryUser(user)) ? FactorySectionDto.FromProjectCalculator(pc) : null,
                SiteAndSubSection = SiteAndSubSectionDto.FromProjectCalculator(pc),
                OtherSection = OtherSectionDto.FromProjectCalculator(pc),
                Result = new CalculationResultDto(pc, pc.RealizationPercentage),
                CurrentUserRoles = pc.GetAllCurrentUserRoles(user, isAdmin),
                StartDate = pc.CreationDate,
                ReleaseResultsToFactory = pc.ReleaseResultsToFactory,
                ReleaseResultsToGC = pc.ReleaseResultsToGC,
                ReleaseResultsToOwner = pc.ReleaseResultsToOwner,
                RealizationPercentage = pc.RealizationPercentage,
                Status = isEmptyProjectCalculation ? ProjectCalculationStatus.FullyComplete : pc.Status
            };
        }

      
    }
}
