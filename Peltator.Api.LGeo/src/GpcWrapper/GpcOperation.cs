/*
 * Lists the four set operations that can be chosen for combining polygons.
 */
namespace GpcWrapper
{
    public enum GpcOperation
    {
        Difference,
        Intersection,
        XOr,
        Union,
    }
}
