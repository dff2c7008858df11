/*
 * Immutable email request, set entirely by its constructor: the recipient with a display name, a
 * subject, a body and a map of string values. It is the unit that IJobManager.Enqueue accepts.
 */
using System.Collections.Generic;

namespace Portals.ObroLin.SharedKernel.Communication.Email
{
    public class EmailAddress
    {
        public EmailAddress(string email, string name)
        {
            Email = email;
            Name = name;
        }

        public string Email { get; }
        public string Name { get; }
    }

    public class EmailMessage
    {
        public EmailMessage(string subject, string body, IDictionary<string, string> values, EmailAddress address)
        {
            Subject = subject;
            Body = body;
            // The dictionary is kept by reference, so later changes the caller makes to it show
            // through.
            Values = values;
            Address = address;
        }

        public string Subject { get; }
        public string Body { get; }
        public IDictionary<string, string> Values { get; }
        public EmailAddress Address { get; }
    }
}
