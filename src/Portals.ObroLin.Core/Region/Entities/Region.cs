/*
 * A region record holding an integer Id and its Name.
 */
namespace Portals.ObroLin.Core.Region.Entities
{
    public class Region
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
