/*
 * Hands each message off to the thread pool so the caller returns at once and never waits for
 * delivery or sees its failure. The background step fills the body, builds the mail from the
 * configured sender to the message's address, picks SMTP or a pickup folder, and sends. Any
 * exception on that path, from a bad address to a refused connection, ends in one error log. The
 * class keeps no state between messages; it only reads the injected settings and logger.
 */
using System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Portals.ObroLin.SharedKernel.Communication.Email;
using Portals.ObroLin.SharedKernel.Configuration;
using Portals.ObroLin.SharedKernel.Jobs;

namespace Portals.ObroLin.Application
{
    /// <summary>
    /// Sends each message in the background: the template's {{key}} marks are filled from its values, then
    /// SmtpClient delivers it as the Email settings say (by default into a pickup folder).
    /// </summary>
    public class JobManager : IJobManager
    {
        private readonly EmailConfiguration _configuration;
        private readonly ILogger<JobManager> _logger;

        public JobManager(EmailConfiguration configuration, ILogger<JobManager> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        public void Enqueue(EmailMessage message)
        {
            // The task is not awaited; Send catches every exception itself, so a failure shows up
            // only in the log.
            Task.Run(() => Send(message));
        }

        private void Send(EmailMessage message)
        {
            try
            {
                var body = message.Body;
                foreach (var value in message.Values)
                {
                    // Marks are replaced in the order of Values, ordinal and case-sensitive: a
                    // body "Hi {{name}}" with name "Ann" becomes "Hi Ann". A null value removes
                    // the mark, and a value that itself holds a later key's mark gets replaced
                    // too.
                    body = body.Replace("{{" + value.Key + "}}", value.Value);
                }

                // A malformed From or recipient address throws here and ends in the log below;
                // both the mail and the client are disposed when Send leaves.
                using var mail = new MailMessage(new MailAddress(_configuration.From), new MailAddress(message.Address.Email, message.Address.Name))
                {
                    Subject = message.Subject, Body = body, IsBodyHtml = true
                };
                using var client = new SmtpClient(_configuration.Host, _configuration.Port);
                if (!string.IsNullOrEmpty(_configuration.PickupDirectory))
                {
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    // CreateDirectory makes the folder if it is missing and returns it if not;
                    // FullName turns a relative setting into an absolute path, as the pickup
                    // location requires. In this mode Host and Port are not used.
                    client.PickupDirectoryLocation = Directory.CreateDirectory(_configuration.PickupDirectory).FullName;
                }

                client.Send(mail);
            }
            catch (System.Exception exception)
            {
                // Only the subject and recipient are logged, not the body.
                _logger.LogError(exception, "Sending email {subject} to {email} failed", message.Subject, message.Address.Email);
            }
        }
    }

    [ApplicationConfiguration("Email")]
    public class EmailConfiguration : ValidatableConfiguration
    {
        [System.ComponentModel.DataAnnotations.Required]
        public string From { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// Used when the settings give no port.
        /// </summary>
        public int Port { get; set; } = 25;
        /// <summary>
        /// When set, messages are written there as .eml files instead of going to Host.
        /// </summary>
        public string PickupDirectory { get; set; }
    }
}
