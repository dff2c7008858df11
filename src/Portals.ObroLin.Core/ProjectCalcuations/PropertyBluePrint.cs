namespace Portals.ObroLin.Core.ProjectCalcuations
{
    /// <summary>
    /// The default of a section property: Id is "SectionClass.Property", DefaultValue its text.
    /// </summary>
    public class PropertyBluePrint
    {
        public string Id { get; set; }
        public string DefaultValue { get; set; }
    }
}
