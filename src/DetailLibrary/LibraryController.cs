/*
 * Handles library detail items, for authenticated callers only, because Authorize sits on the
 * whole controller. Each action wraps its route id or bound body in a MediatR query or command and
 * returns the handler's result as 200. Create is the exception and echoes the request body. The
 * three list endpoints share one optional FilterParams bound from the query string.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Portals.ObroLin.Core.SubDomain.Commands.Library;
using Portals.ObroLin.Core.SubDomain.Queries.Library;

namespace Portals.ObroLin.API.DetailLibrary
{
    [Route("api/library")]
    [Authorize]
    public class LibraryController : Controller
    {
        private readonly IMediator _mediator;

        public LibraryController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpPost]
        public async Task<IActionResult> Create([FromBody] AddDetailItemCommand model)
        {
            await _mediator.Send(model);
            return this.Ok(model);
        }

        [HttpGet]
        public async Task<IActionResult> GetAll([FromQuery] FilterParams filterParams = null)
        {
            var query = new GetAllQuery{FilterParams = filterParams};
            var result = await _mediator.Send(query);
            
            return this.Ok(result);
        }

        /// <summary>
        /// The literal segment cannot clash with item ids, since this controller has no GET route
        /// taking an {id}.
        /// </summary>
        [HttpGet("favorites")]
        public async Task<IActionResult> GetFavorites([FromQuery] FilterParams filterParams = null)
        {
            var query = new GetFavoritesQuery{FilterParams = filterParams};
            var result = await _mediator.Send(query);

            return this.Ok(result);
        }

        [HttpGet("downloads")]
        public async Task<IActionResult> GetDownloads([FromQuery] FilterParams filterParams = null)
        {
            var query = new GetDownloadsQuery{FilterParams = filterParams};
            var result = await _mediator.Send(query);

            return this.Ok(result);
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete(Guid id)
        {
            var command = new DeleteDetailItemCommand(id);
            var result = await _mediator.Send(command);

            return this.Ok(result);
        }

        [HttpPut("{id}")]
        public async Task<IActionResult> Update(Guid id, [FromBody] UpdateDetailItemCommand command)
        {
            // The route id replaces any Id from the body before dispatch, so the URL picks the
            // item that gets updated.
            command.Id = id;
            var result =await _mediator.Send(command);
            return this.Ok(result);
        }

        /// <summary>
        /// Favorite, Unfavorite and Download are PUTs that carry only the id. Each builds its own
        /// command from it and returns the handler's result unchanged.
        /// </summary>
        [HttpPut("{id}/favorite")]
        public async Task<IActionResult> Favorite(Guid id)
        {
            var command = new FavoriteDetailItemCommand(id);
            var result = await _mediator.Send(command);
            return this.Ok(result);
        }

        [HttpPut("{id}/unfavorite")]
        public async Task<IActionResult> Unfavorite(Guid id)
        {
            var command = new UnfavoriteDetailItemCommand(id);
            var result = await _mediator.Send(command);
            return this.Ok(result);
        }

        [HttpPut("{id}/download")]
        public async Task<IActionResult> Download(Guid id)
        {
            var command = new DownloadDetailItemCommand(id);
            var result = await _mediator.Send(command);
            return this.Ok(result);
        }

    }
}
