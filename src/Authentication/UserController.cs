/*
 * Exposes user endpoints under api/user. Most actions hand a bound command or query to MediatR.
 * Where they check the result, a failed CommandResult becomes a 422 whose model-state errors all
 * sit under the empty key. Update, GetUserById and reset-password work on the User entity
 * directly: they read it through the repository or UserManager and write it through the Identity
 * UserManager, whose IdentityError codes become the model-state keys. Create, admin update and the
 * activation changes carry AuthorizeRoles, and the three reads carry Authorize.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.API.Authentication.Dtos;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.SubDomain.Commands.Authentication;
using Portals.ObroLin.Core.SubDomain.Queries.Authentication;
using Portals.ObroLin.SharedKernel.Domain.CQRS;
using Portals.ObroLin.SharedKernel.Domain.Repositories;

namespace Portals.ObroLin.API.Authentication
{
    [Route("api/user")]
    public class UserController : Controller
    {
        private readonly UserManager<User> _userManager;
        private readonly IMediator _mediator;
        private readonly IRepository<User> _userRepository;

        public UserController(UserManager<User> userManager,
            IMediator mediator,
            IRepository<User> userRepository)
        {
            _userManager = userManager;
            _mediator = mediator;
            _userRepository = userRepository;
        }

        /// <summary>
        /// Query-string values bind into the query object, which is forwarded unchanged, and the
        /// handler's result is returned as is.
        /// </summary>
        [HttpGet]
        [Authorize]
        public async Task<IActionResult> GetAll([FromQuery] GetAllUsersQuery query)
        {
            var results = await _mediator.Send(query);
            return Ok(results);
        }
        /// <summary>
        /// Mirrors GetAll but sends the mini query, so the shape of the result comes from that
        /// query's handler.
        /// </summary>
        [HttpGet("mini")]
        [Authorize]
        public async Task<IActionResult> GetAllMini([FromQuery] GetAllMiniUsersQuery query)
        {
            var results = await _mediator.Send(query);
            return Ok(results);
        }


        [HttpGet("{id}")]
        [Authorize]
        public async Task<IActionResult> GetUserById(Guid id)
        {
            // The user is looked up through the repository. A missing user yields 404 before
            // mapping, so FromDomain never receives null.
            var user = await _userRepository.GetSingleOrDefaultAsync(user => user.Id == id);
            if (user == null)
            {
                return NotFound();
            }

            var model = UserDto.FromDomain(user);
            return Ok(model);
        }

        [HttpGet("complete-registration/{token}")]
        public async Task<IActionResult> CompleteRegistration(string token)
        {
            // Looks up the invitation by the token in the path and returns the query's result
            // without inspecting it.
            var userModel = await _mediator.Send(new GetUserInvitationByTokenQuery(token));
            return Ok(userModel);
        }

        /// <summary>
        /// Shares its name with the GET action above; the HTTP verb and the route tell the two
        /// apart.
        /// </summary>
        [HttpPost("complete-registration")]
        public async Task<IActionResult> CompleteRegistration([FromBody] CompleteRegistrationCommand command)
        {
            CommandResult result = await _mediator.Send(command);
            if (result.IsFailure)
            {
                // Each error message is added under the empty key, so it appears as a model-level
                // error in the 422 body.
                result.Errors.ToList().ForEach(e => ModelState.AddModelError("", e));
                return UnprocessableEntity(ModelState);
            }

            return Ok(result);
        }

        [HttpPost]
        [AuthorizeRoles("admin", "company-admin", "engineering-partner")]
        public async Task<IActionResult> CreateUser([FromBody] AddUserCommand cm)
        {
            CommandResult result = await _mediator.Send(cm);
            if (result.IsFailure)
            {
                result.Errors.ToList().ForEach(e => ModelState.AddModelError("", e));
                return UnprocessableEntity(ModelState);
            }

            return Ok(result);
        }

        [HttpPut("{id}")]
        public async Task<IActionResult> Update(Guid id, [FromBody] UserForUpdateDto model)
        {
            // Loads the user by id. A missing user gives 404, and no change is attempted.
            var user = await _userRepository.GetSingleOrDefaultAsync(user => user.Id == id);
            if (user == null)
            {
                return NotFound();
            }

            user.FirstName = model.FirstName;
            user.LastName = model.LastName;

            // UpdateAsync persists the new names. If it fails, the password step below is skipped
            // and these errors are reported.
            IdentityResult identityResult = await _userManager.UpdateAsync(user);

            // The password changes only when the body carries a non-empty Password and the name
            // update succeeded; a Password of "" leaves the password alone. If the change fails,
            // the names stay saved but the response is still 422.
            if (identityResult.Succeeded && !string.IsNullOrEmpty(model.Password))
            {
                identityResult = await _userManager.ChangePasswordAsync(user, model.OldPassword, model.Password);
            }

            // identityResult holds whichever call ran last, so the errors come from the password
            // change when it ran and from UpdateAsync otherwise.
            identityResult.Errors.ToList().ForEach(e => ModelState.AddModelError(e.Code, e.Description));
            return identityResult.Succeeded ? Ok() : UnprocessableEntity(ModelState);
        }
        
        [HttpPut("{id}/admin-update")]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> UpdateUserByAdmin(Guid id, [FromBody] UpdateUserCommand command)
        {
            // The route id overwrites any Id sent in the body.
            command.Id = id;
            CommandResult result = await _mediator.Send(command);

            if (result.IsFailure)
            {
                result.Errors.ToList().ForEach(e => ModelState.AddModelError("", e));
                return UnprocessableEntity(ModelState);
            }

            return Ok(result);
        }

        [HttpPut("{id}/deactivate")]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> DeactivateUser(Guid id)
        {
            // Returns 200 with the CommandResult even when it failed, so the caller reads the
            // outcome from the body.
            CommandResult result = await _mediator.Send(new DeactivateUserCommand(id));
            return Ok(result);
        }
        [HttpPut("{id}/activate")]
        [AuthorizeRoles("admin")]
        public async Task<IActionResult> ActivateUser(Guid id)
        {
            // As with deactivation, the result is returned with 200 whatever its outcome.
            CommandResult result = await _mediator.Send(new ActivateUserCommand(id));
            return Ok(result);
        }

        [HttpPut("{id}/confirm-email")]
        public async Task<IActionResult> ConfirmUserEmail(Guid id, [FromBody] ConfirmEmailCommand command)
        {
            // The route id takes precedence over any Id in the body.
            command.Id = id;
            CommandResult result = await _mediator.Send(command);
            if (result.IsFailure)
            {
                result.Errors.ToList().ForEach(e => ModelState.AddModelError("", e));
                return UnprocessableEntity(ModelState);
            }

            return Ok(result);
        }

        [HttpPut("forgot-password")]
        public async Task<IActionResult> SendResetPasswordEmail(
            [FromBody] SendForgotPasswordEmailCommand command)
        {
            // Always answers 200 and puts the command's result in the body.
            var result = await _mediator.Send(command);
            return Ok(result);
        }

        /// <summary>
        /// Reuses the forgot-password action's name; the route tells them apart. It completes the
        /// reset with the code supplied in the body.
        /// </summary>
        [HttpPut("reset-password")]
        public async Task<IActionResult> SendResetPasswordEmail([FromBody] ResetPasswordModel model)
        {
            // An unknown email returns 404 before any reset is attempted.
            User user = await _userManager.FindByEmailAsync(model.Email);
            if (user == null)
            {
                return NotFound();
            }

            // Code is passed as the Identity reset token. On failure, each IdentityError goes into
            // model state keyed by its Code.
            IdentityResult result = await _userManager.ResetPasswordAsync(user, model.Code, model.Password);
            result.Errors.ToList().ForEach(e => ModelState.AddModelError(e.Code, e.Description));
            return result.Succeeded ? Ok() : UnprocessableEntity(ModelState);
        }


        /// <summary>
        /// Request body for reset-password: Email selects the user and Code is the reset token.
        /// </summary>
        public class ResetPasswordModel
        {
            public string Password { get; set; }
            public string ConfirmPassword { get; set; }
            public string Code { get; set; }
            public string Email { get; set; }
        }
    }
}
