/*
 * Pairs a multipolygon geometry with the treatment zone that applies to it; both are exposed as
 * settable properties.
 */
namespace Peltator.Api.LGeo
{
    public class LGeoTreatmentPolygon
    {
        LGeoMultiPolygon m_Polygon = new LGeoMultiPolygon();
        LGeoTreatmentZone m_TreatmentZone = new LGeoTreatmentZone();

        public LGeoTreatmentPolygon()
        {

        }

        public LGeoTreatmentPolygon(LGeoPolygon polygon, LGeoTreatmentZone treatmentZone)
        {
            // A single polygon is wrapped as the only member of the new multipolygon created by
            // the field initializer.
            m_Polygon.Polygons.Add(polygon);
            m_TreatmentZone = treatmentZone;
        }

        public LGeoTreatmentPolygon(LGeoMultiPolygon multiPolygon, LGeoTreatmentZone treatmentZone)
        {
            // The given multipolygon is stored as passed in, replacing the initializer's empty
            // one.
            m_Polygon = multiPolygon;
            m_TreatmentZone = treatmentZone;
        }

        public LGeoMultiPolygon Polygon
        {
            get { return m_Polygon; }
            set { m_Polygon = value; }
        }

        public LGeoTreatmentZone TreatmentZone
        {
            get { return m_TreatmentZone; }
            set { m_TreatmentZone = value; }
        }
    }
}
