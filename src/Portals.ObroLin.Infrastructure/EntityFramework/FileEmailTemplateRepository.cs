/*
 * Loads an email template's text from EmailTemplates/<name>.html beside the application binaries;
 * a missing file fails with the file API's exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Portals.ObroLin.Core.Communication.Repositories;

namespace Portals.ObroLin.Infrastructure.EntityFramework
{
    public class FileEmailTemplateRepository : IEmailTemplateRepository
    {
        public Task<string> GetByNameAsync(string name)
        {
            return File.ReadAllTextAsync(Path.Combine(AppContext.BaseDirectory, "EmailTemplates", name + ".html"));
        }
    }
}
