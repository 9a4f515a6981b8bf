/*
 * Represents a treatment map made of treatment polygons, device element id references and
 * attributes. The default constructor takes BoundBox from the polygon collection's BoundBox. The
 * copy constructor assigns each of the four members from the source, so both maps hold the same id
 * list object.
 */
using System;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    public class LGeoTreatmentMap : ILGeoObject
    {

        public LGeoBoundbox BoundBox = new LGeoBoundbox();
        public List<String> DeviceElementIdRefs = new List<String>();
        public LGeoAttributeMap Attributes = new LGeoAttributeMap();
        public LGeoTreatmentPolygonCollection TreatmentPolygons = new LGeoTreatmentPolygonCollection();

        public LGeoTreatmentMap()
        {
            BoundBox = TreatmentPolygons.BoundBox;
        }

        public LGeoTreatmentMap(LGeoTreatmentMap map)
        {
            BoundBox = map.BoundBox;
            DeviceElementIdRefs = map.DeviceElementIdRefs;
            Attributes = map.Attributes;
            TreatmentPolygons = map.TreatmentPolygons;
        }

        public LGeoObjectType GetTyp()
        {
            return LGeoObjectType.lgeoTreatmentMap;
        }
    }
}
