/*
 * The owner party of a calculation, with nothing added to the base party.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public class ProjectCalculationOwner : ProjectCalculationUser
    {
    }
}
