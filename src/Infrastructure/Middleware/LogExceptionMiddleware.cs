/*
 * Wraps the rest of the pipeline. A UserException is logged as a warning and answered through
 * WriteResultAsync with status 500 and a body of success=false plus the exception message. Any
 * other exception is logged as an error and rethrown.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Portals.ObroLin.SharedKernel.Exceptions;

namespace Portals.ObroLin.API.Infrastructure.Middleware
{
	internal class LogExceptionMiddleware
	{
		private readonly RequestDelegate _next;
		private readonly ILogger<LogExceptionMiddleware> _logger;

		public LogExceptionMiddleware(RequestDelegate next, ILogger<LogExceptionMiddleware> logger)
		{
			_next = next;
			_logger = logger;
		}

		public async Task InvokeAsync(HttpContext httpContext)
		{
			try
			{
				await _next(httpContext);
			}
			catch (UserException userException)
			{
				_logger.LogWarning(userException, "User Exception Thrown {userException}", userException);

				var result = new ObjectResult(new {success = false, message = userException.Message})
				{
					StatusCode = (int) HttpStatusCode.InternalServerError
				};

				await httpContext.WriteResultAsync(result);
			}
			catch (Exception exception)
			{
				_logger.LogError(exception, "Unhandled Exception {exception}", exception);

				// A bare throw keeps the original stack trace and leaves the response to outer
				// handlers.
				throw;
			}
		}
	}
}
