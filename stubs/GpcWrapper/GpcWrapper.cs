// Stand-in (replacement) for the native GPC polygon clipper and its C# wrapper (GpcWrapper):
// only the members that LGeoAlgorithmGPC and NavGuideV1 call. The clipping is handed on to
// Clipper2 with the even-odd rule; the hole flags of the result come from its orientation.
using System;
using Clipper2Lib;

namespace GpcWrapper
{
    public struct Vertex
    {
        public double X;
        public double Y;
    }

    public class VertexList
    {
        public int NofVertices;
        public Vertex[] Vertex;
    }

    public class Polygon
    {
        public int NofContours;
        public bool[] ContourIsHole;
        public VertexList[] Contour;

        public void AddContour( VertexList contour, bool contourIsHole )
        {
            Array.Resize( ref Contour, NofContours + 1 );
            Array.Resize( ref ContourIsHole, NofContours + 1 );
            Contour[ NofContours ] = contour;
            ContourIsHole[ NofContours ] = contourIsHole;
            NofContours++;
        }

        public Polygon Clip( GpcOperation operation, Polygon polygon )
        {
            return GpcWrapper.Clip( operation, this, polygon );
        }
    }

    public static class GpcWrapper
    {
        public static Polygon Clip( GpcOperation operation, Polygon subject, Polygon clip )
        {
            ClipType clipType = operation == GpcOperation.Difference ? ClipType.Difference
                : operation == GpcOperation.Intersection ? ClipType.Intersection
                : operation == GpcOperation.XOr ? ClipType.Xor : ClipType.Union;

            // Clipper2 rounds every coordinate to 8 decimal places (the last argument) before
            // clipping, so the result snaps to that grid, whereas GPC clips the doubles as given.
            PathsD result = Clipper.BooleanOp( clipType, ToPaths( subject ), ToPaths( clip ), FillRule.EvenOdd, 8 );

            Polygon polygon = new Polygon();
            foreach( PathD path in result )
            {
                VertexList contour = new VertexList();
                contour.NofVertices = path.Count;
                contour.Vertex = new Vertex[ path.Count ];
                for( int i = 0; i < path.Count; i++ )
                {
                    contour.Vertex[ i ].X = path[ i ].x;
                    contour.Vertex[ i ].Y = path[ i ].y;
                }
                polygon.AddContour( contour, !Clipper.IsPositive( path ) );
            }
            return polygon;
        }

        private static PathsD ToPaths( Polygon polygon )
        {
            PathsD paths = new PathsD();
            for( int c = 0; c < polygon.NofContours; c++ )
            {
                PathD path = new PathD();
                for( int i = 0; i < polygon.Contour[ c ].NofVertices; i++ )
                    path.Add( new PointD( polygon.Contour[ c ].Vertex[ i ].X, polygon.Contour[ c ].Vertex[ i ].Y ) );
                paths.Add( path );
            }
            return paths;
        }
    }
}
