/*
 * Keeps an ordered list of polygons. When built with bounding-box updating on (the parameterless
 * constructor's setting), it grows BoundBox by each added polygon's coordinate box. The overloads
 * taking coordinate vectors or arrays wrap them in a new polygon, marked as a hole only when
 * isHole says so, and pass it to the single-polygon Add. Clear and RemoveAt leave BoundBox as it
 * was; RecalcBoundbox rebuilds it from the remaining polygons.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace Peltator.Api.LGeo
{
public class LGeoPolygonCollection : IEnumerable
{
    private List<LGeoPolygon> m_Polygons = new List<LGeoPolygon>();
    private Boolean m_UpdateBoundbox;
    private LGeoBoundbox m_BoundBox = new LGeoBoundbox();

    public LGeoPolygonCollection() 
    {
        m_UpdateBoundbox = true; 
    }

    public LGeoPolygonCollection(Boolean UpdateBoundBox) 
    {
        m_UpdateBoundbox = UpdateBoundBox;
    }   

    public LGeoBoundbox BoundBox
    {
        get { return m_BoundBox; }
        set { m_BoundBox = value; }
    }

    public LGeoPolygon this[int index]
    {
        get { return m_Polygons[index]; } 
    }

    public void Add(LGeoPolygon polygon)
    {
        if (m_UpdateBoundbox)
            m_BoundBox.Add(polygon.Coordinates.Boundbox);
        m_Polygons.Add(polygon); 
    }

    public void Add(LGeoCoordinateVector vector, Boolean isHole)
    {
        LGeoPolygon p = new LGeoPolygon(vector, isHole);
        Add(p);
    }

    public void Add(LGeoCoordinateVector vector)
    {
        LGeoPolygon p = new LGeoPolygon(vector, false);
        Add(p);
    }

    public void Add(LGeoCoordinate[] coordinates, Boolean isHole)
    {
        LGeoPolygon p = new LGeoPolygon(coordinates, isHole);
        Add(p);
    }

    public void Add(LGeoCoordinate[] coordinates)
    {
        LGeoPolygon p = new LGeoPolygon(coordinates, false);
        Add(p);
    }

    public void Clear()
    {
        m_Polygons.Clear();
    }

    public Int32 Count 
    {
        get { return m_Polygons.Count; }
    }

    public void RemoveAt(UInt32 index)
    {
        // checked makes an index above Int32.MaxValue throw OverflowException instead of wrapping
        // to a negative index.
        m_Polygons.RemoveAt(checked((int)index));
    }

    public void RecalcBoundbox()
    {
        // The reset comes first so that removed polygons no longer count. This rebuild runs
        // whatever the updating flag was.
        m_BoundBox.Reset();
        foreach (LGeoPolygon p in m_Polygons)
            m_BoundBox.Add(p.Coordinates.Boundbox);
    }

    public IEnumerator GetEnumerator()
    {
        foreach (LGeoPolygon p in m_Polygons)
            yield return p;
    }
}
}
