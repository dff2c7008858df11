using System;

namespace Portals.ObroLin.SharedKernel.Exceptions
{
    /// <summary>
    /// A refusal whose message is meant for the user; LogExceptionMiddleware turns it into the response.
    /// </summary>
    public class UserException : Exception
    {
        public UserException(string message) : base(message)
        {
        }
    }
}
