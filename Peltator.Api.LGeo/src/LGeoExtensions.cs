/*
 * Groups three enums under one class: the direction of a polygon offset (inset or outset), the
 * side of a buffer (left, right or both), and a polygon's winding orientation.
 */
namespace Peltator.Api.LGeo
{
    public class LGeoExtensions
    {

        public enum LGeoPolygonOffsetDirection
        {
            offsetInset,
            offsetOutset
        }

        public enum LGeoBufferDirection
        {
            bufferLeft,
            bufferRight,
            bufferBoth
        }

        public enum PolygonOrientation
        {
            orientationClockwise,
            orientationCounterclock
        }

    }
}
