/*
 * Progress of a calculation; Draft comes first and is the default.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public enum ProjectCalculationStatus
    {
        Draft,
        Completed,
        FullyComplete
    }
}
