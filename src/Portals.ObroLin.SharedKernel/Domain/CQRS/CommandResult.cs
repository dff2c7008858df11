/*
 * Command outcome where success simply means no errors. Failure copies the errors to an array, so
 * the caller's collection may change afterwards; an empty list still yields success.
 */
using System.Collections.Generic;
using System.Linq;

namespace Portals.ObroLin.SharedKernel.Domain.CQRS
{
    public class CommandResult
    {
        public bool IsSuccess => !Errors.Any();

        public bool IsFailure => !IsSuccess;

        public IEnumerable<string> Errors { get; private set; } = new string[0];

        public static CommandResult Success() => new CommandResult();

        public static CommandResult Failure(IEnumerable<string> errors) => new CommandResult {Errors = errors.ToArray()};
    }
}
