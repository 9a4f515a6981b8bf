/*
 * Groups several polygons under one shared attribute map. The object can be enumerated directly
 * over its polygon collection, and through ILGeoObject it reports the multipolygon type.
 */
#region Using directives

using System.Collections;

#endregion

namespace Peltator.Api.LGeo 
{
/// <summary>
/// Polygons (outer rings and holes) with one attribute list; enumerating it yields the polygons.
/// </summary>
public class LGeoMultiPolygon : IEnumerable, ILGeoObject
{
    private LGeoAttributeMap m_Attributes = new LGeoAttributeMap();
    private LGeoPolygonCollection m_Polygons = new LGeoPolygonCollection();

    public LGeoMultiPolygon() {}

    public LGeoAttributeMap Attributes
    {
        get { return m_Attributes; }
        // The setter replaces the whole map, and no null check is made.
        set { m_Attributes = value; }
    }

    public LGeoPolygonCollection Polygons
    {
        get { return m_Polygons; }
        set { m_Polygons = value; }
    }

    /// <summary>
    /// The iterator is lazy, so m_Polygons is read only when enumeration begins. Each item is cast
    /// to LGeoPolygon as it is yielded.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        foreach (LGeoPolygon p in m_Polygons)
            yield return p;
    }

    #region ILGeoObject Member

    /// <summary>
    /// This is an explicit interface implementation, so it can only be called through an
    /// ILGeoObject reference.
    /// </summary>
    LGeoObjectType ILGeoObject.GetTyp()
    {
        return LGeoObjectType.lgeoMultiPolygon;
    }

    #endregion
}
}
