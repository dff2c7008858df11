/*
 * A named category of the detail library.
 */
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.DetailLibrary.Entities
{
    public class Category : Entity
    {
        public string Name { get; set; }
    }
}
