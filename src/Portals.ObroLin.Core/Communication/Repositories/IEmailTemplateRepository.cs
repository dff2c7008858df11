using System.Threading.Tasks;

namespace Portals.ObroLin.Core.Communication.Repositories
{
    public interface IEmailTemplateRepository
    {
        /// <summary>
        /// The body of the template of that name.
        /// </summary>
        Task<string> GetByNameAsync(string name);
    }
}
