/*
 * Converts a Property<T> to JSON text and back with the serializer's default options, so each
 * section property occupies one text column.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Portals.ObroLin.Core.ProjectCalcuations;

namespace Portals.ObroLin.Infrastructure.EntityFramework
{
    /// <summary>
    /// Stores a Property as its JSON; its Comparer compares the JSON, so a changed value is saved.
    /// </summary>
    public class PropertyJsonConverter<T> : ValueConverter<Property<T>, string>
    {
        public PropertyJsonConverter() : base(p => JsonSerializer.Serialize(p, (JsonSerializerOptions) null), json => JsonSerializer.Deserialize<Property<T>>(json, (JsonSerializerOptions) null))
        {
        }

        /// <summary>
        /// The snapshot is a serialize-then-deserialize copy, so the tracker keeps its own instance
        /// and later in-place edits to the live one still compare unequal; the hash is that of the
        /// JSON string.
        /// </summary>
        public ValueComparer<Property<T>> Comparer { get; } = new(
            (a, b) => JsonSerializer.Serialize(a, (JsonSerializerOptions) null) == JsonSerializer.Serialize(b, (JsonSerializerOptions) null),
            p => JsonSerializer.Serialize(p, (JsonSerializerOptions) null).GetHashCode(),
            p => JsonSerializer.Deserialize<Property<T>>(JsonSerializer.Serialize(p, (JsonSerializerOptions) null), (JsonSerializerOptions) null));
    }
}
