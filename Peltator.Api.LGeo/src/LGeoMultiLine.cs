/*
 * Holds a set of lines together with an attribute map and identifies itself as a multi-line
 * geometry; enumerating it yields the lines of Lines in that collection's order.
 */
#region Using directives

using System.Collections;

#endregion

namespace Peltator.Api.LGeo 
{
public class LGeoMultiLine : IEnumerable, ILGeoObject
{
    private LGeoAttributeMap m_Attributes = new LGeoAttributeMap();
    private LGeoLineCollection m_Lines = new LGeoLineCollection();

    public LGeoMultiLine() {}

    /// <summary>
    /// Adds the source's line references to this object's own collection. The source's attributes
    /// are not taken over, so the copy keeps its freshly created map.
    /// </summary>
    public LGeoMultiLine(LGeoMultiLine line)
    {
        foreach (LGeoLine l in line)
            m_Lines.Add(l);
    }

    public LGeoAttributeMap Attributes
    {
        get { return m_Attributes; }
        set { m_Attributes = value; }
    }

    public LGeoLineCollection Lines
    {
        get { return m_Lines; }
        set { m_Lines = value; }
    }

    /// <summary>
    /// This GetType hides object.GetType with a different return type. The interface member GetTyp
    /// is implemented explicitly and returns the same value.
    /// </summary>
    public LGeoObjectType GetType()
    {
        return LGeoObjectType.lgeoMultiLine;
    }

    public IEnumerator GetEnumerator()
    {
        foreach (LGeoLine l in m_Lines)
            yield return l;
    }

    #region ILGeoObject Member

    LGeoObjectType ILGeoObject.GetTyp()
    {
        return LGeoObjectType.lgeoMultiLine;
    }

    #endregion
}
}
