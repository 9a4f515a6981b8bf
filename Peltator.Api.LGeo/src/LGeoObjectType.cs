/*
 * Geometry kind tags that LGeoObjectCollection.AddRange switches on to pick the matching Add
 * overload.
 */
namespace Peltator.Api.LGeo
{
    public enum LGeoObjectType
    {
        lgeoPoint = 0,
        lgeoLine,
        lgeoPolygon,
        lgeoMultiPoint,
        lgeoMultiLine,
        lgeoMultiPolygon,
        lgeoTreatmentGrid,
        lgeoTreatmentMap
    };
}
