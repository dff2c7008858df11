namespace Portals.ObroLin.Core.ProjectCalcuations
{
    /// <summary>
    /// An editable value of a section and the actor that last set it; stored as JSON.
    /// </summary>
    public class Property<T>
    {
        public T Value { get; set; }
        public ProjectCalculationActors UpdatedBy { get; set; }
    }
}
