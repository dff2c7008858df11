/*
 * Looks up an email template's text asynchronously by its name.
 */
using System.Threading.Tasks;

namespace Portals.ObroLin.Core.Communication.Repositories
{
    public interface IEmailTemplateRepository
    {
        Task<string> GetByNameAsync(string name);
    }
}
