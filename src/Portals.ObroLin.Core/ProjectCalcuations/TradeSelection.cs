using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    /// <summary>
    /// A trade whose scope the panels take over when selected.
    /// </summary>
    public class TradeSelection : Entity
    {
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
