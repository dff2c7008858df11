using System;

namespace Portals.ObroLin.SharedKernel.Configuration
{
    /// <summary>
    /// Marks a class the start binds from this settings section, validates and registers as a singleton.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationConfigurationAttribute : Attribute
    {
        public ApplicationConfigurationAttribute(string section)
        {
            Section = section;
        }

        public string Section { get; }
    }
}
