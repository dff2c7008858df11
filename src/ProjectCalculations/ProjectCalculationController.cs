/*
 * Exposes HTTP endpoints under api/project-calc to list, preview, recalculate, create, update,
 * patch and delete project calculations. Each endpoint first loads the current user through
 * UserManager and checks the "admin" role. Reads and writes are gated by CanView or by an
 * admin-or-creator check, and Update further limits each party to the sections it is linked to.
 * Create and Update compute a CalculationResultDto, copy its totals onto the entity, commit
 * through the unit of work, and only then queue notification emails through the job manager.
 * Calculate returns recomputed figures without ever calling SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Communication.Repositories;
using Portals.ObroLin.Core.ProjectCalcuations;
using Portals.ObroLin.Core.SubDomain.Queries.ProjectCalculations;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;
using Portals.ObroLin.SharedKernel.Communication.Email;
using Portals.ObroLin.SharedKernel.Domain.Repositories;
using Portals.ObroLin.SharedKernel.Extensions;
using Portals.ObroLin.SharedKernel.Jobs;

namespace Portals.ObroLin.API.ProjectCalculations
{
    /// <summary>
    /// Every action's route is relative to this prefix, so "{id}" resolves to
    /// api/project-calc/{id}.
    /// </summary>
    [Route("api/project-calc")]
    public class ProjectCalculationController : Controller
    {
        /// <summary>
        /// Repositories only stage changes; nothing reaches the database until this unit of work's
        /// SaveChangesAsync is awaited.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRepository<ProjectCalculation> _repository;
        private readonly IRepository<PropertyBluePrint, string> _bluePrintsRepository;
        private readonly IRepository<ProjectCalculationUser, Guid> _projectCalculationUsersRepository;
        /// <summary>
        /// The context is used only by the delete action, to remove the section entities directly
        /// through their sets.
        /// </summary>
        private readonly ObroLinDbContext _dbContext;
        /// <summary>
        /// Supplies the caller's Id and Email, the role check and absolute-URL building for email
        /// links.
        /// </summary>
        private readonly ICurrentUserIdentity _currentUserIdentity;
        private readonly UserManager<User> _userManager;
        private readonly IJobManager _jobManager;
        private readonly IEmailTemplateRepository _emailTemplateRepository;
        private readonly ILogger _logger;
        
        public ProjectCalculationController(
            IJobManager jobManager,
            IEmailTemplateRepository emailTemplateRepository,
            IUnitOfWork unitOfWork,
            IRepository<ProjectCalculation> repository,
            IRepository<PropertyBluePrint, string> bluePrintsRepository,
            IRepository<ProjectCalculationUser, Guid> projectCalculationUsersRepository,
            ObroLinDbContext dbContext,
            ICurrentUserIdentity currentUserIdentity,
            UserManager<User> userManager, ILogger<ProjectCalculationController> logger)
        {
            _unitOfWork = unitOfWork;
            _repository = repository;
            _bluePrintsRepository = bluePrintsRepository;
            _projectCalculationUsersRepository = projectCalculationUsersRepository;
            _dbContext = dbContext;
            _currentUserIdentity = currentUserIdentity;
            _logger = logger;
            _userManager = userManager;
            _jobManager = jobManager;
            _emailTemplateRepository = emailTemplateRepository;
        }

        /// <summary>
        /// A null party record means that party is absent, so no email is sent. A record with a
        /// UserId belongs to an existing account and gets an edit link. A record without one gets a
        /// registration link built from its token.
        /// </summary>
        private async Task SendEmail(ProjectCalculationUser userInfo, string role, ProjectCalculation pc)
        {
            if (userInfo == null)
            {
                return;
            }

            if (userInfo.UserId != null)
            {
                var user = await _userManager.FindByIdAsync(userInfo.UserId.ToString());
                await SendEmailForExistingUser(user, role, pc);
            }
            else
            {
                await SendEmailForNewUser(userInfo, role, pc);
            }
        }

        /// <summary>
        /// The link points to auth/complete-registration with the record's token and uses the
        /// "new_project_calc_NU" template. Enqueue hands the message to the job manager, so the
        /// request does not wait for delivery.
        /// </summary>
        private async Task SendEmailForNewUser(ProjectCalculationUser userInfo, string role, ProjectCalculation pc)
        {
            var absolutePath = _currentUserIdentity.GetAbsoluteUrl(
                $"auth/complete-registration/{userInfo.Token}", null);
            
            var values = GetTemplateValues(userInfo.FirstName, role, absolutePath, pc.ProjectName);

            var bodyEmail =
                await _emailTemplateRepository.GetByNameAsync("new_project_calc_NU");

            // The last name is passed as the address's second argument, next to the email.
            var address = new EmailAddress(userInfo.Email, userInfo.LastName);

            var message = new EmailMessage(
                "New ObroLin Project Calculation for You",
                bodyEmail,
                values,
                address
            );

            _jobManager.Enqueue(message);
        }

        /// <summary>
        /// The link goes straight to the edit page for pc.Id and uses the "new_project_calc_EU"
        /// template. Both callers reach this only after SaveChangesAsync has run.
        /// </summary>
        private async Task SendEmailForExistingUser(User user, string role, ProjectCalculation pc)
        {
            var absolutePath = _currentUserIdentity.GetAbsoluteUrl(
                $"project-calc/edit/{pc.Id}", null);
            
            var values = GetTemplateValues(user.FirstName, role, absolutePath, pc.ProjectName);

            var bodyEmail =
                await _emailTemplateRepository.GetByNameAsync("new_project_calc_EU");

            var address = new EmailAddress(user.Email, user.LastName);
            
            var message = new EmailMessage(
                "New ObroLin Project Calculation for You",
                bodyEmail,
                values,
                address
            );

            _jobManager.Enqueue(message);
        }

        /// <summary>
        /// The keys must match the placeholders in the named templates. For example, firstName
        /// "Ann" and role "Owner" fill the first_name and role slots.
        /// </summary>
        private Dictionary<string, string> GetTemplateValues(string firstName, string role, string absolutePath,
            string projectName)
        {
            return new()
            {
                {"first_name", firstName},
                {"role", role},
                {"link", absolutePath},
                {"project_name", projectName},
            };
        }

        /// <summary>
        /// Returns every calculation the caller may see, each mapped to a DTO with the caller's
        /// admin flag and user record.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GetAll()
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var userId = currentUser.Id;
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            // isCurrentUserAdmin is captured as a constant, so for an admin the predicate is true
            // for every row. Otherwise a row matches when the caller is its creator or the linked
            // user of the owner, GC or factory record. The null checks keep rows with an absent
            // party from failing the comparison.
            var projectCalculations =
                await _repository.GetAllAsync(pc => isCurrentUserAdmin ||
                                                    pc.Creator!.Id == userId ||
                                                    (pc.OwnerInfo != null && pc.OwnerInfo.UserId == userId) ||
                                                    (pc.GCInfo != null && pc.GCInfo.UserId == userId) ||
                                                    (pc.FactoryInfo != null && pc.FactoryInfo.UserId == userId));
            var resultList = new List<ProjectCalculationDto>();
            
            foreach (var project in projectCalculations)
            {
                resultList.Add(ProjectCalculationDto.FromDomain(project, isCurrentUserAdmin, currentUser));
            }
            
            return Ok(resultList);
        }

        /// <summary>
        /// Builds an unsaved blank calculation from all blueprints; nothing is added to the
        /// repository.
        /// </summary>
        [HttpGet("empty")]
        public async Task<IActionResult> GetEmpty()
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            var bluePrints = await _bluePrintsRepository.GetAllAsync();
            var pc = ProjectCalculation.GetEmpty(bluePrints);
            // The trailing true is the same flag Calculate passes as !isNotEmpty, which is true
            // exactly when the calculation has no stored Id.
            var dto = ProjectCalculationDto.FromDomain(pc, isCurrentUserAdmin, currentUser, true);
            return Ok(dto);
        }
        
        /// <summary>
        /// A missing Id yields 404 before the permission check runs. A caller who fails CanView
        /// gets 401.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(Guid id)
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            var pc = await _repository.GetByIdAsync(id);
            if (pc == null)
            {
                return NotFound();
            }
            if (!CanView(pc, currentUser, isCurrentUserAdmin))
            {
                return Unauthorized();
            }
            var dto = ProjectCalculationDto.FromDomain(pc, isCurrentUserAdmin, currentUser);
            return Ok(dto);
        }

        /// <summary>
        /// Recomputes figures for preview: it applies only the sections present in the input and
        /// returns the DTO. SaveChangesAsync is never called, so a loaded calculation's edits are
        /// not committed here.
        /// </summary>
        [HttpPut("calculate")]
        public async Task<IActionResult> Calculate([FromBody] ProjectCalculationInput pcInput)
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            var bluePrints = await _bluePrintsRepository.GetAllAsync();
            ProjectCalculation pc;

            // An input with an Id works on the stored calculation after the same 404/401 checks as
            // GetById. An input without one starts from a blank built from all blueprints.
            var isNotEmpty = pcInput.Id.HasValue;
            if (isNotEmpty)
            {
                pc = await _repository.GetByIdAsync(pcInput.Id.Value);
                if (pc == null)
                {
                    return NotFound();
                }
                if (!CanView(pc, currentUser, isCurrentUserAdmin))
                {
                    return Unauthorized();
                }
            }
            else
            {
                pc = ProjectCalculation.GetEmpty(bluePrints);
            }

            // Each section is updated only when the input carries it. Unlike Create and Update, no
            // actor is passed to these Update calls.
            if (pcInput.OwnerSection != null)
            {
                pc.OwnerSection.Update(pcInput.OwnerSection);
            }

            if (pcInput.GCSection != null)
            {
                pc.GCSection.Update(pcInput.GCSection);
            }

            if (pcInput.FactorySection != null)
            {
                pc.FactorySection.Update(pcInput.FactorySection);
            }
            
            if (pcInput.SiteAndSubSection != null)
            {
                pc.SiteAndSubSection.Update(pcInput.SiteAndSubSection);
            }
            
            if (pcInput.OtherSection != null)
            {
                pc.OtherSection.Update(pcInput.OtherSection);
            }

            if (pcInput.ResultParameters != null)
            {
                pc.UpdateResultParameters(pcInput.ResultParameters);
            }

            var dto = ProjectCalculationDto.FromDomain(pc, isCurrentUserAdmin, currentUser, !isNotEmpty);
            
            return Ok(dto);
        }

        /// <summary>
        /// Any caller reaching this action becomes the Creator; there is no role check before the
        /// new calculation is built.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Create([FromBody] ProjectCalculationInput pcInput)
        {
            var bluePrints = await _bluePrintsRepository.GetAllAsync();
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var pc = ProjectCalculation.GetEmpty(bluePrints);
            pc.ProjectName = pcInput.ProjectName;
            pc.Creator = currentUser;
            // A party's contact info is dropped when its section ownership is Other. For example,
            // OwnerSection.Ownership == Other leaves OwnerInfo null, so SendEmails skips the
            // owner. If OwnerSection itself is null, the ?. yields null, which is not Other, so
            // the input's OwnerInfo is kept.
            pc.OwnerInfo = pcInput.OwnerSection?.Ownership == SectionOwnership.Other
                ? null
                : pcInput.OwnerInfo;
            pc.GCInfo = pcInput.GCSection?.Ownership == SectionOwnership.Other
                ? null
                : pcInput.GCInfo;
            pc.FactoryInfo = pcInput.FactorySection?.Ownership == SectionOwnership.Other
                ? null
                : pcInput.FactoryInfo;
            // All five sections are stamped with the Creator actor, since the creator is the only
            // party acting at creation time.
            pc.OwnerSection.Update(pcInput.OwnerSection, ProjectCalculationActors.Creator);
            pc.GCSection.Update(pcInput.GCSection, ProjectCalculationActors.Creator);
            pc.FactorySection.Update(pcInput.FactorySection, ProjectCalculationActors.Creator);
            pc.SiteAndSubSection.Update(pcInput.SiteAndSubSection, ProjectCalculationActors.Creator);
            pc.OtherSection.Update(pcInput.OtherSection, ProjectCalculationActors.Creator);

            // Update passes the stored RealizationPercentage in this same argument position; here
            // the fixed value 100 is used.
            var result = new CalculationResultDto(pc, 100);

            // Only the three totals are persisted from the DTO, as a new CalculationResult.
            pc.CalculationResult = new CalculationResult(result.TotalAnticipatedTimeSavings, result.TotalCostSaving,
                result.TotalAcceleratedRevenue);

            if (pcInput.IsFullSubmission)//if the user clicks "Email Calc for All Parties" 
            {                            // or "Submit Proforma for Your Project"
                pc.Status = ProjectCalculationStatus.Completed;
            }

            // The calculation is saved before emails are queued, so the links and the records they
            // refer to already exist. SendEmails runs with its defaults, so every party with a
            // non-null record is emailed.
            _repository.Add(pc);
            await _unitOfWork.SaveChangesAsync();
            await SendEmails(pc);
            return Ok(new { Id = pc.Id });
        }

        /// <summary>
        /// After the 404/401 checks, each kind of edit is applied only if the caller's relation to
        /// the calculation allows it. Fields the caller may not change are silently ignored rather
        /// than rejected.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<IActionResult> Update(Guid id, [FromBody] ProjectCalculationInput pcInput)
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            var pc = await _repository.GetByIdAsync(id);
            if (pc == null)
            {
                return NotFound();
            }
            if (!CanView(pc, currentUser, isCurrentUserAdmin))
            {
                return Unauthorized();
            }
            // The resolved actor is passed into every section update below, so each section
            // records which kind of party changed it.
            var currentActor = GetCurrentActor(currentUser, pc, isCurrentUserAdmin);
            var isAdminOrCreator = isCurrentUserAdmin || pc.IsCreatorUser(currentUser);
            // These flags stay false unless the admin-or-creator branch runs. A party editing only
            // its own section therefore never triggers emails.
            bool ownerHasNewUser = false, gcHasNewUser = false, factoryHasNewUser = false;

            if (isAdminOrCreator)
            {
                pc.ProjectName = pcInput.ProjectName;
                // Only the admin or creator may replace party contact info. Each Update call
                // returns the resulting record and reports through its out flag whether a new user
                // was assigned.
                pc.OwnerInfo = pc.OwnerInfo.Update(pcInput.OwnerInfo, out ownerHasNewUser);
                pc.GCInfo = pc.GCInfo.Update(pcInput.GCInfo, out gcHasNewUser);
                pc.FactoryInfo = pc.FactoryInfo.Update(pcInput.FactoryInfo, out factoryHasNewUser);
            }

            // Besides the admin or creator, each party may edit only its own section: the owner
            // user the owner section, the GC user the GC section, and the factory user the factory
            // section.
            if (isAdminOrCreator || pc.IsOwnerUser(currentUser))
            {
                pc.OwnerSection.Update(pcInput.OwnerSection, currentActor);
            }
            
            if (isAdminOrCreator || pc.IsGCUser(currentUser))
            {
                pc.GCSection.Update(pcInput.GCSection, currentActor);
            }

            if (isAdminOrCreator || pc.IsFactoryUser(currentUser))
            {
                pc.FactorySection.Update(pcInput.FactorySection, currentActor);
            }
            
            // Site, other-section and result-parameter edits are limited to the admin or creator.
            if (isAdminOrCreator)
            {
                pc.SiteAndSubSection.Update(pcInput.SiteAndSubSection, currentActor);
                pc.OtherSection.Update(pcInput.OtherSection, currentActor);
                pc.UpdateResultParameters(pcInput.ResultParameters);
            }

            // Totals are recomputed after all edits above, so the stored result reflects this
            // request's changes.
            var result = new CalculationResultDto(pc, pc.RealizationPercentage);

            pc.CalculationResult = new CalculationResult(result.TotalAnticipatedTimeSavings, result.TotalCostSaving,
                result.TotalAcceleratedRevenue);

            if (pcInput.IsFullSubmission)//if the user clicks "Email Calc for All Parties" 
            {                            // or "Submit Proforma for Your Project"
                pc.Status = ProjectCalculationStatus.Completed;
            }
            
            _repository.Update(pc);
            await _unitOfWork.SaveChangesAsync();
            // checkForValues is true, so only parties whose flag came back true are emailed. For
            // example, if only gcHasNewUser is true, only the GC record gets a message.
            await SendEmails(pc, true, ownerHasNewUser, gcHasNewUser, factoryHasNewUser);
            return Ok();
        }

        /// <summary>
        /// With the defaults, all three parties are notified. With checkForValues true, each party
        /// is notified only if its flag is set. Calls run one after another in owner, GC, factory
        /// order, and SendEmail skips null records.
        /// </summary>
        public async Task SendEmails(ProjectCalculation pc, bool checkForValues = false, 
            bool ownerHasNewUser = false, bool gcHasNewUser = false, bool factoryHasNewUser = false)
        {
            if (!checkForValues || ownerHasNewUser)
                await SendEmail(pc.OwnerInfo, "Owner", pc);
            if (!checkForValues || gcHasNewUser)
                await SendEmail(pc.GCInfo, "General Contractor", pc);
            if (!checkForValues || factoryHasNewUser)
                await SendEmail(pc.FactoryInfo, "Factory", pc);
        }

        /// <summary>
        /// Replaces only the result parameters. When the caller is neither admin nor creator, the
        /// parameters are left untouched, but the entity is still passed to Update, saved, and
        /// answered with 200.
        /// </summary>
        [HttpPatch("{id}")]
        public async Task<IActionResult> UpdateResultSection(Guid id, [FromBody] ProjectCalculationInput pcInput)
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            var pc = await _repository.GetByIdAsync(id);
            if (pc == null)
            {
                return NotFound();
            }
            var hasPermission = isCurrentUserAdmin || pc.IsCreatorUser(currentUser);
            if (hasPermission)
            {
                pc.UpdateResultParameters(pcInput.ResultParameters);
            }
            _repository.Update(pc);
            await _unitOfWork.SaveChangesAsync();
            return Ok();
        }

        /// <summary>
        /// Only an admin or the creator may delete; anyone else gets 401 and nothing is removed.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteProjectCalculation(Guid id)
        {
            var currentUser = await _userManager.FindByIdAsync(_currentUserIdentity.User.Id);
            var isCurrentUserAdmin = _currentUserIdentity.HasAnyRole("admin");
            var pc = await _repository.GetByIdAsync(id);
            if (pc == null)
            {
                return NotFound();
            }
            var hasPermission = isCurrentUserAdmin || pc.IsCreatorUser(currentUser);
            if (hasPermission)
            {
                var gcSections = _dbContext.Set<GCSection>();
                var ownerSections = _dbContext.Set<OwnerSection>();
                var factorySections = _dbContext.Set<FactorySection>();
                var siteAndSubSections = _dbContext.Set<SiteAndSubSection>();
                var otherSections = _dbContext.Set<OtherSection>();
                // The party ids and emails are captured before any removal, so the log entry still
                // has them after the rows are gone.
                var logData = new DeletionLogData(
                    id, 
                    _currentUserIdentity.User.Email, 
                    _currentUserIdentity.User.Id,
                    Actor.Create(pc.OwnerInfo),
                    Actor.Create(pc.GCInfo),
                    Actor.Create(pc.FactoryInfo));
                //remove any foreign keys to entities being deleted
                var selections = pc.GCSection.TradesSelections.ToArray();
                pc.GCSection.TradesSelections.RemoveRange(selections);
                //proceed with deletion
                gcSections.Remove(pc.GCSection); 
                ownerSections.Remove(pc.OwnerSection); 
                factorySections.Remove(pc.FactorySection); 
                siteAndSubSections.Remove(pc.SiteAndSubSection); 
                otherSections.Remove(pc.OtherSection); 
                // The array always has three entries, one per party slot, whether or not that
                // party is present.
                var projectCalculationUsers = new[] 
                    { pc.OwnerInfo?.Id ?? Guid.Empty, pc.GCInfo?.Id ?? Guid.Empty, pc.FactoryInfo?.Id ?? Guid.Empty };
                _projectCalculationUsersRepository.DeleteRange(projectCalculationUsers);
                _repository.Delete(pc); 
                await _unitOfWork.SaveChangesAsync();
                // Logging comes after the save, so a save that throws leaves no deletion entry.
                _logger.LogInformation("Deleted project calculation with data: {@data}", logData);
                return Ok();
            }
            return Unauthorized();
        }

        /// <summary>
        /// The caller may view if they are an admin, the creator, or the linked user of any of the
        /// three parties.
        /// </summary>
        private static bool CanView(ProjectCalculation pc, User currentUser, bool isCurrentUserAdmin)
        {
            return isCurrentUserAdmin ||
                   pc.IsCreatorUser(currentUser) ||
                   pc.IsOwnerUser(currentUser) ||
                   pc.IsGCUser(currentUser) ||
                   pc.IsFactoryUser(currentUser);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first match wins. For example, an admin who is also
        /// the GC user resolves to GC, not Admin, and a creator also linked as owner resolves to
        /// Creator. None is returned only for a non-admin with no link; callers reach this after
        /// CanView has passed.
        /// </summary>
        private static ProjectCalculationActors GetCurrentActor(User currentUser, ProjectCalculation pc, bool isCurrentUserAdmin)
        {
            ProjectCalculationActors actor;
            if (pc.Creator.Equals(currentUser))
            {
                actor = ProjectCalculationActors.Creator;
            }
            else if (pc.OwnerInfo?.UserId == currentUser.Id)
            {
                actor = ProjectCalculationActors.Owner;
            }
            else if (pc.GCInfo?.UserId == currentUser.Id)
            {
                actor = ProjectCalculationActors.GC;
            }
            else if (pc.FactoryInfo?.UserId == currentUser.Id)
            {
                actor = ProjectCalculationActors.Factory;
            }
            else if (isCurrentUserAdmin)
            {
                actor = ProjectCalculationActors.Admin;
            }
            else
            {
                actor = ProjectCalculationActors.None;
            }

            return actor;
        }
        
        
        /// <summary>
        /// A snapshot of a party's id and email for the deletion log. A null record yields an Actor
        /// whose two properties are both null.
        /// </summary>
        private class Actor
        {
            public Guid? Id { get; set; }
            public string Email { get; set; }

            public static Actor Create(ProjectCalculationUser pcu)
            {
                return new()
                {
                    Id = pcu?.Id,
                    Email = pcu?.Email
                };
            }
        }

        /// <summary>
        /// Holds the fields written as one structured object when a calculation is deleted: who
        /// deleted it and which parties it had.
        /// </summary>
        private class DeletionLogData
        {
            public DeletionLogData(Guid projectCalculationId, string deletedBy, string deletedById, Actor owner, Actor gc,
                Actor factory)
            {
                ProjectCalculationId = projectCalculationId;
                DeletedBy = deletedBy;
                DeletedById = deletedById;
                Owner = owner;
                GC = gc;
                Factory = factory;
            }

            public Guid ProjectCalculationId { get; set; }
            public string DeletedBy { get; set; }
            public string DeletedById { get; set; }
            public Actor Owner { get; set; }
            public Actor GC { get; set; }
            public Actor Factory { get; set; }
        }
    }
}
