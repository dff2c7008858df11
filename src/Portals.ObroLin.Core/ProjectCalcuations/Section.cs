/*
 * Builds and updates calculation sections by reflection over their Property<T> members.
 * PropertiesOf finds those members, Empty makes a new section filled from blueprint defaults, and
 * Update copies values by property name from an input object. NewProperty is the one place that
 * builds a Property wrapper. Div, Round, Ceiling and Skin are nullable helpers for the derived
 * sections' calculations, so a missing input gives null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Portals.ObroLin.SharedKernel.Domain.Entities;

namespace Portals.ObroLin.Core.ProjectCalcuations
{
    /// <summary>
    /// Base of the five section inputs, and through them of the sections: defaults and updates go by property name, through reflection.
    /// </summary>
    public abstract class Section : Entity
    {
        public static IEnumerable<PropertyInfo> PropertiesOf(Type type)
        {
            // GetProperties returns only public properties, and only those whose type is a closed
            // Property<> are kept.
            return type.GetProperties().Where(p => IsProperty(p.PropertyType));
        }

        private static bool IsProperty(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Property<>);

        /// <summary>
        /// Every Property takes the blueprint "SectionClass.Property" as its value, or default(T) when there is none.
        /// </summary>
        public static T Empty<T>(IEnumerable<PropertyBluePrint> bluePrints) where T : Section, new()
        {
            var section = new T();
            foreach (var property in PropertiesOf(typeof(T)))
            {
                // The key is the class name and property name, so a class Foo with property Bar
                // looks up "Foo.Bar". Ids are compared case-sensitively, and the first matching
                // blueprint wins.
                var text = bluePrints.FirstOrDefault(b => b.Id == $"{typeof(T).Name}.{property.Name}")?.DefaultValue;
                var type = property.PropertyType.GetGenericArguments()[0];
                // Nullable types are unwrapped first, so a Property<double?> with text "2.5"
                // converts to the double 2.5. The invariant culture means "2,5" is not read as
                // 2.5, and text that cannot convert throws.
                var value = text == null ? null : Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
                // Defaults carry the None actor, so no one is recorded as having set them.
                property.SetValue(section, NewProperty(property.PropertyType, value, ProjectCalculationActors.None));
            }

            return section;
        }

        /// <summary>
        /// Copies the ownership and each non-null Property of the input onto the one of the same name, stamped with the actor.
        /// </summary>
        public virtual void Update(object input, ProjectCalculationActors actor = ProjectCalculationActors.None)
        {
            if (input == null)
            {
                return;
            }

            // Each SectionOwnership or non-null Property of the input needs a property of the same
            // name on this section; otherwise GetProperty returns null and the call throws.
            foreach (var property in input.GetType().GetProperties())
            {
                var value = property.GetValue(input);
                // A null ownership is not a SectionOwnership, so it leaves the current ownership
                // unchanged.
                if (value is SectionOwnership)
                {
                    GetType().GetProperty(property.Name).SetValue(this, value);
                }
                else if (value != null && IsProperty(property.PropertyType))
                {
                    // Only a null Property is skipped. A present Property whose Value is null
                    // still overwrites, which clears the value.
                    var inputValue = property.PropertyType.GetProperty(nameof(Property<int>.Value)).GetValue(value);
                    // A new wrapper replaces the old one rather than mutating it, so UpdatedBy
                    // always becomes the given actor.
                    GetType().GetProperty(property.Name).SetValue(this, NewProperty(property.PropertyType, inputValue, actor));
                }
            }
        }

        private static object NewProperty(Type type, object value, ProjectCalculationActors actor)
        {
            var property = Activator.CreateInstance(type);
            type.GetProperty(nameof(Property<int>.Value)).SetValue(property, value);
            type.GetProperty(nameof(Property<int>.UpdatedBy)).SetValue(property, actor);
            return property;
        }

        /// <summary>
        /// Div(6, 0) gives null instead of infinity, and a null on either side gives null through
        /// lifted division.
        /// </summary>
        protected static double? Div(double? dividend, double? divisor) => divisor == 0 ? null : dividend / divisor;

        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        protected static int? Round(double? value) => value.HasValue ? (int) Math.Round(value.Value) : null;

        protected static int? Ceiling(double? value) => value.HasValue ? (int) Math.Ceiling(value.Value) : null;

        /// <summary>
        /// GCSection must be set on the calculation, or reading it throws.
        /// </summary>
        protected static double? Skin(ProjectCalculation pc) => pc.GCSection.PanelizedExteriorSkin.Value;
    }
}
