/*
 * Converts LGeo multipolygons to and from the GpcWrapper polygon type and runs one clip operation
 * between two of them. ClipPolygons copies the subject and the clip shape into GPC polygons one
 * contour at a time through FillMultiPolygonToGpcPolygon and GpcPolygonAddContour. It then calls
 * Clip and writes the result back into the caller's polygon with FillGpcPolygonToMultiPolygon,
 * which replaces the polygon's previous contents. An empty subject takes a shortcut: intersection
 * and difference return it unchanged, and any other operation fills it with the clip shape.
 */
using System;

using GpcWrapper;

namespace Peltator.Api.LGeo
{
    internal static class LGeoAlgorithmGPC
    {
        /// <summary>
        /// Copies the first count coordinates into a new GPC vertex list and appends it as one
        /// contour with its hole flag. The count comes from the caller, not from coords.
        /// </summary>
        private static void GpcPolygonAddContour( ref GpcWrapper.Polygon gpcPolygon, LGeoCoordinateVector coords, int count, bool isHole )
        {
            VertexList gpcCoordList = new VertexList();

            gpcCoordList.NofVertices = count;
            gpcCoordList.Vertex = new Vertex[ count ];

            for( int i = 0; i < count; i++ )
            {
                gpcCoordList.Vertex[ i ] = new Vertex();
                gpcCoordList.Vertex[ i ].X = coords[ i ].X;
                gpcCoordList.Vertex[ i ].Y = coords[ i ].Y;
            }

            gpcPolygon.AddContour( gpcCoordList, isHole );
        }

        private static void FillMultiPolygonToGpcPolygon( LGeoMultiPolygon lgeoPolygon, ref GpcWrapper.Polygon gpcPolygon )
        {
            // Clears any contours left from an earlier fill, so the contours appended below are
            // the only ones in the polygon.
            gpcPolygon.Contour = null;
            gpcPolygon.ContourIsHole = null;
            gpcPolygon.NofContours = 0;

            foreach( LGeoPolygon curPolygon in lgeoPolygon.Polygons )
            {
                // Polygons with no coordinates are skipped. The GPC contour count can therefore be
                // lower than the number of LGeo polygons.
                if( curPolygon.Coordinates.Count > 0 )
                    LGeoAlgorithmGPC.GpcPolygonAddContour( ref gpcPolygon, curPolygon.Coordinates, curPolygon.Coordinates.Count, curPolygon.IsHole );
            }
        }

        private static void FillGpcPolygonToMultiPolygon( GpcWrapper.Polygon gpcPolygon, ref LGeoMultiPolygon lgeoPolygon )
        {
            // The target is emptied first, so the clip result replaces the caller's polygons
            // instead of being merged with them.
            lgeoPolygon.Polygons.Clear();

            for( int iContour = 0; iContour < gpcPolygon.NofContours; iContour++ )
            {
                LGeoCoordinateVector curContour = new LGeoCoordinateVector();

                for( int iVertex = 0; iVertex < gpcPolygon.Contour[ iContour ].NofVertices; iVertex++ )
                {
                    curContour.Add(
                        gpcPolygon.Contour[ iContour ].Vertex[ iVertex ].X,
                        gpcPolygon.Contour[ iContour ].Vertex[ iVertex ].Y );
                }
                // Each GPC contour becomes one LGeo polygon and keeps its hole flag. A result with
                // 3 contours gives 3 entries.
                lgeoPolygon.Polygons.Add( curContour, gpcPolygon.ContourIsHole[ iContour ] );
            }
        }

        public static void ClipPolygons( GpcWrapper.GpcOperation operation, ref LGeoMultiPolygon polygon, LGeoMultiPolygon clipPolygon )
        {
            // With an empty subject, intersection or difference can only yield nothing, so the
            // method returns at once. For other operations the result is the clip shape itself,
            // copied through a GPC round trip that also drops its empty contours.
            if( polygon.Polygons.Count == 0 )
            {
                if( operation == GpcWrapper.GpcOperation.Intersection || operation == GpcWrapper.GpcOperation.Difference )
                    return;

                GpcWrapper.Polygon gpcClip = new GpcWrapper.Polygon();
                LGeoAlgorithmGPC.FillMultiPolygonToGpcPolygon( clipPolygon, ref gpcClip );
                LGeoAlgorithmGPC.FillGpcPolygonToMultiPolygon( gpcClip, ref polygon );
                return;
            }

            GpcWrapper.Polygon gpcSubject = new GpcWrapper.Polygon();
            GpcWrapper.Polygon gpcClipPolygon = new GpcWrapper.Polygon();

            LGeoAlgorithmGPC.FillMultiPolygonToGpcPolygon( polygon, ref gpcSubject );
            LGeoAlgorithmGPC.FillMultiPolygonToGpcPolygon( clipPolygon, ref gpcClipPolygon );

            // Both GPC inputs are built fresh on each call. Clip returns a new polygon, which is
            // then copied back over the caller's subject.
            GpcWrapper.Polygon gpcResult = gpcSubject.Clip( operation, gpcClipPolygon );
            LGeoAlgorithmGPC.FillGpcPolygonToMultiPolygon( gpcResult, ref polygon );
        }

        private static void ClipPolygon( GpcWrapper.GpcOperation operation, ref LGeoMultiPolygon polygon, LGeoCoordinateVector coord, bool isHole )
        {
        }
    }
}
