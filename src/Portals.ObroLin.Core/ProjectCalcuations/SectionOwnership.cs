/*
 * How a section is held: Self, Other or Reference.
 */
namespace Portals.ObroLin.Core.ProjectCalcuations
{
    public enum SectionOwnership
    {
        Self,
        Other,
        Reference
    }
}
