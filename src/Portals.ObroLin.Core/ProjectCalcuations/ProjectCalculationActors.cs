/*
 * Who set a property or acts on a calculation; None is the default.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public enum ProjectCalculationActors
    {
        None,
        Creator,
        Owner,
        GC,
        Factory,
        Admin
    }
}
