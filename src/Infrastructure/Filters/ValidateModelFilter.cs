/*
 * An action filter that runs before each action it is attached to. When model binding or
 * validation left errors, it skips the action and returns 400 with the ModelState errors as the
 * body; it does nothing after the action.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Portals.ObroLin.API.Infrastructure.Filters
{
    public class ValidateModelFilter : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.ModelState.IsValid)
            {
                context.Result = new BadRequestObjectResult(context.ModelState);
            }
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }
    }
}
