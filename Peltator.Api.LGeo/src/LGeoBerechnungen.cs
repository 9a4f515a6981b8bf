/*
 * Determines the winding direction of closed coordinate rings and builds inset, outset and
 * one-sided line buffer areas. OffsetPolygon and BufferLine walk the segments in order and shift
 * each one sideways by the offset through LGeoGradBerechnungen. They collect strips made of source
 * vertices and shifted vertices, and the turn angle between consecutive segments decides whether a
 * strip is closed, extended, or given fan facets around the corner. Finished strips are grouped by
 * AddPolygonToList and merged into the destination with GPC clipping: subtracted for an inset,
 * unioned otherwise. InsetPolygon and OutsetPolygon first call GetPolygonOrientation so the shift
 * side follows the ring's winding, and the static StartFacettAngle is shared by every call.
 */
using System;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    public static class LGeoBerechnungen
    {
        private const long ERR_NONE = 0;
        private const long ERR_UNKNOWN = 1;
        private const long ERR_PARAMETER = 2;
        private const long ERR_INTERNAL = 3;

        private const double POINT_DEVIATION = 0.0001;
        private const double ANGLE_DEVIATION = 0.001;
        /// <summary>
        /// Turn angle in degrees that a change of segment direction must exceed, in either sign,
        /// before the offset and buffer loops treat it as a corner; smaller turns only extend the
        /// current strip.
        /// </summary>
        private const double NOCLIP_ANGLE_DEVIATION = 0.1;

        /// <summary>
        /// Largest angular step in degrees between facet points placed around an outer corner; it
        /// is a static field, so one value applies to all calls, and a value of 0 or less disables
        /// faceting.
        /// </summary>
        private static double StartFacettAngle = 15;


        /// <summary>
        /// Values match the results of Math.Sign, so the orientation tests cast a sign directly to
        /// this enum and 0 means the test could not decide.
        /// </summary>
        private enum RingOrientation
        {
            Unknown = 0,
            Clockwise = -1,
            CounterClockwise = 1
        }

        private const double Pi = 3.14159265358979323846264338327950288419716939937510;
        private const double pi_halbe = 1.57079632679489661923132169163975144209858469968755;
        private const double dBogenmass = 1.74532925199432957692222410722119924011600690948800e-2;
        private const double dBogenmass2 = 1.74532925199432957692222410722119924011600690948800e-9;
        private const double dGradmass = 5.72957795130823208772579636465429836995086131253601e1;

        /// <summary>
        /// Brings an angle in degrees into the range [0, 360) by adding or subtracting whole turns,
        /// e.g. -30 becomes 330 and 725 becomes 5; the loops run once per turn, so large magnitudes
        /// take proportionally longer, and NaN passes through unchanged.
        /// </summary>
        private static double NormWinkel(double winkel)
        {
            while (winkel < 0)
                winkel += 360.0;

            while (winkel >= 360)
                winkel -= 360.0;

            return (winkel);
        }

        /// <summary>
        /// Returns the signed turn from referenzRichtung to testRichtung in the range [-180, 180).
        /// Example: reference 350 and test 10 give NormWinkel(-170) = 190, then NormWinkel(200) =
        /// 200, minus 180 = +20, so the wrap across 0 degrees is handled.
        /// </summary>
        private static double RelativWinkel(double referenzRichtung, double testRichtung)
        {
            double dTemp;

            dTemp = NormWinkel(180.0 - referenzRichtung);
            dTemp = NormWinkel(testRichtung + dTemp);
            dTemp = dTemp - 180.0;

            return (dTemp);
        }

        /// <summary>
        /// True when the point lies inside the box widened by approximity on every side; the
        /// comparisons are strict, so a point exactly approximity outside an edge counts as
        /// outside.
        /// </summary>
        private static bool IsPointInBoundboxApprox(double xMin, double xMax, double yMin, double yMax, double x, double y, double approximity)
        {
            // Example: xMin 0, xMax 10, approximity 0.1 and x = -0.05 give 0.05 < 0.1 and -10.05 <
            // 0.1, so the X test passes.
            if (!((xMin - x < approximity) && (x - xMax < approximity)))
            {
                return false;
            }
            if (!((yMin - y < approximity) && (y - yMax < approximity)))
            {
                return false;
            }
            return true;
        }

        #region polygon orientation
        /// <summary>
        /// Convenience overload that passes the full point count to the overload below.
        /// </summary>
        public static bool GetPolygonOrientation(LGeoCoordinateVector polygonPoints, out LGeoExtensions.PolygonOrientation destOrientation)
        {
            return GetPolygonOrientation(polygonPoints, polygonPoints.Count, out destOrientation);
        }

        /// <summary>
        /// Translates the internal RingOrientation into the public enum and returns false when the
        /// test yields Unknown, leaving destOrientation at clockwise. The ArgumentException thrown
        /// for fewer than 4 points or an open ring passes through to the caller.
        /// </summary>
        public static bool GetPolygonOrientation(LGeoCoordinateVector polygonPoints, int numPoints, out LGeoExtensions.PolygonOrientation destOrientation)
        {
            destOrientation = LGeoExtensions.PolygonOrientation.orientationClockwise;
            LGeoBerechnungen.RingOrientation orientation = GetPolygonOrientation(polygonPoints);
            switch(orientation)
            {
                case RingOrientation.Clockwise:
                    destOrientation = LGeoExtensions.PolygonOrientation.orientationClockwise;
                    return true;
                case RingOrientation.CounterClockwise:
                    destOrientation = LGeoExtensions.PolygonOrientation.orientationCounterclock;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Finds the winding of a closed ring by looking at its extreme vertices: at the leftmost
        /// vertex the incoming edge is extended to the X of the following vertex, and the side on
        /// which that vertex lies gives the sign. The ring must repeat its first point as its last,
        /// so at least three distinct vertices plus the closing copy are needed.
        /// </summary>
        private static RingOrientation GetPolygonOrientation(LGeoCoordinateVector points)
        {
            if (points.Count < 4)
            {
                throw new ArgumentException("A polygon requires at least 4 points.");
            }
            if (points[0].X != points[points.Count - 1].X || points[0].Y != points[points.Count - 1].Y)
            {
                throw new ArgumentException("The array of points is not a polygon.  The first and last point must be identical.");
            }
            // Both indices start at 0 and the comparisons are strict, so among vertices with equal
            // extreme X the earliest one is kept.
            int first = 0, last = 0;
            // find leftmost and rightmost points
            for (int point = 1; point < points.Count; point++)
            {
                if (points[point].X < points[first].X)
                    first = point;
                if (points[point].X > points[last].X)
                    last = point;
            }
            // get two points left of minimum
            LGeoCoordinate prev;
            // Because the last point duplicates point 0, the real predecessor of index 0 is Count
            // - 2.
            if (first == 0)
                prev = points[points.Count - 2];
            else
                prev = points[first - 1];
            LGeoCoordinate left = points[first];
            LGeoCoordinate next;
            // Likewise the successor of the last index is index 1, skipping the duplicated point
            // 0.
            if (first == points.Count - 1)
                next = points[1];
            else
                next = points[first + 1];
            // calculate slope to left
            double slope = (left.Y - prev.Y) / (left.X - prev.X);
            // The incoming edge prev to left gives an infinite slope when it is vertical and NaN
            // when both points coincide; both cases fall back to comparing Y values directly.
            RingOrientation leftOrientation;
            if (Double.IsInfinity(slope) || Double.IsNaN(slope))
            { // slope is infinite to left of minimum
                // Example: counter-clockwise square (0,0),(1,0),(1,1),(0,1),(0,0): leftmost is
                // index 0, prev is (0,1), the slope is -1/0, and Sign(1 - 0) = +1 gives
                // CounterClockwise.
                leftOrientation = (RingOrientation)Math.Sign(prev.Y - left.Y);
            }
            else
            { // interpolate height at minimum point
                // Example: ring (0,0),(2,-1),(1,2),(0,0) has prev (1,2), left (0,0), next (2,-1);
                // slope 2 gives height 4 at x = 2, above next.Y of -1, so the sign +1 gives
                // CounterClockwise.
                double height = left.Y + slope * (next.X - left.X);
                leftOrientation = (RingOrientation)Math.Sign(height - next.Y);
            }
            // get two points right of maximum
            if (last == 0)
                prev = points[points.Count - 2];
            else
                prev = points[last - 1];
            // Same test at the rightmost vertex with the comparison signs mirrored; in the
            // triangle above, prev (0,0), left (2,-1), next (1,2) give slope -0.5, height -0.5 and
            // Sign(2 + 0.5) = +1, matching the left result.
            left = points[last];
            if (last == points.Count - 1)
                next = points[1];
            else
                next = points[last + 1];
            // calculate slope to left
            slope = (left.Y - prev.Y) / (left.X - prev.X);
            RingOrientation rightOrientation;
            if (Double.IsInfinity(slope) || Double.IsNaN(slope))
            { // slope is infinite to left of maximum
                rightOrientation = (RingOrientation)Math.Sign(left.Y - prev.Y);
            }
            else
            { // interpolate height at maximum point
                double height = left.Y + slope * (next.X - left.X);
                rightOrientation = (RingOrientation)Math.Sign(next.Y - height);
            }
            // if leftOrientation is vertical...
            if (leftOrientation == RingOrientation.Unknown)
            { // ...then match rightOrientation
                // The left test yields Unknown when the next vertex lies exactly on the extended
                // edge or a vertical edge has zero height; the right result is used instead, and
                // it may itself be Unknown.
                return rightOrientation;
            }
            return leftOrientation;
        }
        #endregion // polygon orientation

        #region offset polygon/line
        /// <summary>
        /// Builds an inset or outset of srcPolygon into destPolygon. The source ring is added to
        /// destPolygon first, then strips lying along every edge on the offset side are subtracted
        /// from it (inset) or unioned with it (outset). srcOrientation must describe the ring's
        /// real winding, because it alone picks the side of each edge that is shifted. The method
        /// returns true in every case.
        /// </summary>
        public static bool OffsetPolygon(ref LGeoMultiPolygon destPolygon, LGeoPolygon srcPolygon, LGeoExtensions.LGeoPolygonOffsetDirection offsetDirection, double offset, LGeoExtensions.PolygonOrientation srcOrientation)
        {
            double polyOffsetAngle, segmentAngle;
            GpcWrapper.GpcOperation gpcOp;
            LGeoExtensions.LGeoBufferDirection bufDir;
            int segmentStart, segmentEnd;

            List<GpcWrapper.Vertex> polygonLine = new List<GpcWrapper.Vertex>();
            List<GpcWrapper.Vertex> offsetLine = new List<GpcWrapper.Vertex>();
            LGeoCoordinate p1 = new LGeoCoordinate();
            LGeoCoordinate p2 = new LGeoCoordinate();

            double offsetSign;

            double relAngle = 0;
            int numPoints = srcPolygon.Coordinates.Count + 1;

            double currAngle;

            List<LGeoMultiPolygon> polygons = new List<LGeoMultiPolygon>();

            // Inset of a clockwise ring and outset of a counter-clockwise ring both use +90
            // degrees, sign +1 and the left-buffer turn rules; the other two combinations use -90,
            // -1 and the right-buffer rules.
            if (offsetDirection == LGeoExtensions.LGeoPolygonOffsetDirection.offsetInset)
            {
                gpcOp = GpcWrapper.GpcOperation.Difference;
                polyOffsetAngle = srcOrientation == LGeoExtensions.PolygonOrientation.orientationClockwise ? 90 : -90;
                offsetSign = srcOrientation == LGeoExtensions.PolygonOrientation.orientationClockwise ? 1.0 : -1.0;
                bufDir = srcOrientation == LGeoExtensions.PolygonOrientation.orientationClockwise ? LGeoExtensions.LGeoBufferDirection.bufferLeft : LGeoExtensions.LGeoBufferDirection.bufferRight;
            }
            else
            {
                gpcOp = GpcWrapper.GpcOperation.Union;
                polyOffsetAngle = srcOrientation == LGeoExtensions.PolygonOrientation.orientationClockwise ? -90 : 90;
                offsetSign = srcOrientation == LGeoExtensions.PolygonOrientation.orientationClockwise ? -1.0 : 1.0;
                bufDir = srcOrientation == LGeoExtensions.PolygonOrientation.orientationClockwise ? LGeoExtensions.LGeoBufferDirection.bufferRight : LGeoExtensions.LGeoBufferDirection.bufferLeft;
            }
            // For a ring whose last point repeats the first, the seed segment runs from the
            // second-to-last vertex to vertex 0, skipping the zero-length closing pair; otherwise
            // it runs from the last vertex back to vertex 0.
            if (srcPolygon.Coordinates[0].X == srcPolygon.Coordinates[srcPolygon.Coordinates.Count - 1].X
                && srcPolygon.Coordinates[0].Y == srcPolygon.Coordinates[srcPolygon.Coordinates.Count - 1].Y)
            {
                numPoints = srcPolygon.Coordinates.Count + 1;
                segmentStart = srcPolygon.Coordinates.Count - 2;
                segmentEnd = 0;
            }
            else
            {
                numPoints = srcPolygon.Coordinates.Count + 1;
                segmentStart = srcPolygon.Coordinates.Count - 1;
                segmentEnd = 0;
            }

            // first points
            destPolygon.Polygons.Add(srcPolygon);
            // p1 and p2 are the seed segment's endpoints moved by offset at right angles to the
            // segment direction; they open the first strip.
            segmentAngle = LGeoGradBerechnungen.WinkelZwischenZweiPunkten(srcPolygon.Coordinates[segmentStart].X, srcPolygon.Coordinates[segmentStart].Y, srcPolygon.Coordinates[segmentEnd].X, srcPolygon.Coordinates[segmentEnd].Y);
            LGeoGradBerechnungen.KoordinatePlusOffset(srcPolygon.Coordinates[segmentStart].X, srcPolygon.Coordinates[segmentStart].Y, segmentAngle + polyOffsetAngle, offset, out p1.X, out p1.Y);
            LGeoGradBerechnungen.KoordinatePlusOffset(srcPolygon.Coordinates[segmentEnd].X, srcPolygon.Coordinates[segmentEnd].Y, segmentAngle + polyOffsetAngle, offset, out p2.X, out p2.Y);

            // Vertex is a value type, so each Add stores its own copy and vertex2d can be refilled
            // for the next point.
            GpcWrapper.Vertex vertex2d;
            vertex2d.X = srcPolygon.Coordinates[segmentStart].X;
            vertex2d.Y = srcPolygon.Coordinates[segmentStart].Y;
            polygonLine.Add(vertex2d);
            vertex2d.X = srcPolygon.Coordinates[segmentEnd].X;
            vertex2d.Y = srcPolygon.Coordinates[segmentEnd].Y;
            polygonLine.Add(vertex2d);

            vertex2d.X = p1.X;
            vertex2d.Y = p1.Y;
            offsetLine.Add(vertex2d);
            vertex2d.X = p2.X;
            vertex2d.Y = p2.Y;
            offsetLine.Add(vertex2d);

            // currAngle always holds the direction of the last processed segment, against which
            // the next turn is measured.
            currAngle = segmentAngle;
            // offset all lines and create offset areas
            for (int i = 1; i < numPoints - 1; ++i)
            {
                // Walks segments 0 to 1, 1 to 2, and so on up to Count - 2 to Count - 1. For a
                // closed ring the last of these is the same edge as the seed, so the corner at
                // vertex 0 is handled when the loop starts.
                segmentStart = segmentEnd++;
                if (segmentStart != segmentEnd)
                {
                    segmentAngle = LGeoGradBerechnungen.WinkelZwischenZweiPunkten(srcPolygon.Coordinates[segmentStart].X, srcPolygon.Coordinates[segmentStart].Y, srcPolygon.Coordinates[segmentEnd].X, srcPolygon.Coordinates[segmentEnd].Y);
                    LGeoGradBerechnungen.KoordinatePlusOffset(srcPolygon.Coordinates[segmentStart].X, srcPolygon.Coordinates[segmentStart].Y, segmentAngle + polyOffsetAngle, offset, out p1.X, out p1.Y);
                    LGeoGradBerechnungen.KoordinatePlusOffset(srcPolygon.Coordinates[segmentEnd].X, srcPolygon.Coordinates[segmentEnd].Y, segmentAngle + polyOffsetAngle, offset, out p2.X, out p2.Y);

                    // Signed turn from the previous to the current segment, in degrees within
                    // [-180, 180).
                    relAngle = RelativWinkel(currAngle, segmentAngle);
                    // A turn in this direction closes the current strip and starts a new one from
                    // this segment alone. The offset edge is therefore not carried round the
                    // corner, and the overlap between neighbouring strips is resolved by the GPC
                    // step.
                    if ((bufDir == LGeoExtensions.LGeoBufferDirection.bufferRight && relAngle < -NOCLIP_ANGLE_DEVIATION)
                        || (bufDir == LGeoExtensions.LGeoBufferDirection.bufferLeft && relAngle > NOCLIP_ANGLE_DEVIATION))
                    {
                        // AddOffsetContour needs at least three vertices to enclose an area.
                        if (polygonLine.Count + offsetLine.Count >= 3)
                        {
                            LGeoPolygon polygon = new LGeoPolygon();
                            AddOffsetContour(ref polygon, polygonLine, offsetLine);
                            AddPolygonToList(ref polygons, polygon);
                        }

                        polygonLine.Clear();
                        offsetLine.Clear();

                        vertex2d.X = srcPolygon.Coordinates[segmentStart].X;
                        vertex2d.Y = srcPolygon.Coordinates[segmentStart].Y;
                        polygonLine.Add(vertex2d);
                        vertex2d.X = srcPolygon.Coordinates[segmentEnd].X;
                        vertex2d.Y = srcPolygon.Coordinates[segmentEnd].Y;
                        polygonLine.Add(vertex2d);

                        vertex2d.X = p1.X;
                        vertex2d.Y = p1.Y;
                        offsetLine.Add(vertex2d);
                        vertex2d.X = p2.X;
                        vertex2d.Y = p2.Y;
                        offsetLine.Add(vertex2d);
                    }
                    else if ((bufDir == LGeoExtensions.LGeoBufferDirection.bufferLeft && relAngle < -NOCLIP_ANGLE_DEVIATION)
                        || (bufDir == LGeoExtensions.LGeoBufferDirection.bufferRight && relAngle > NOCLIP_ANGLE_DEVIATION))
                    {
                        // A turn the other way keeps the strip open: the corner vertex joins the
                        // source side and the offset side is bridged around the corner vertex
                        // segmentStart.
                        vertex2d.X = srcPolygon.Coordinates[segmentEnd].X;
                        vertex2d.Y = srcPolygon.Coordinates[segmentEnd].Y;
                        polygonLine.Add(vertex2d);

                        if (StartFacettAngle > 0 && Math.Abs(relAngle) > StartFacettAngle)
                        {
                            // Example: relAngle -50 with StartFacettAngle 15 gives 3 facets and a
                            // step of 50 / 4 = 12.5, placing points at 12.5, 25 and 37.5 degrees
                            // from the previous segment's offset direction, each at distance
                            // offset from the corner.
                            int facettes = (int)(Math.Abs(relAngle) / StartFacettAngle);
                            double angleStep = Math.Abs(relAngle) / ((double)facettes + 1);
                            // The fan starts at the previous segment's offset direction and
                            // rotates against offsetSign toward the current one.
                            double start = NormWinkel(currAngle + polyOffsetAngle);
                            for (int j = 0; j < facettes; ++j)
                            {
                                start = NormWinkel(start + (angleStep * -offsetSign));
                                LGeoCoordinate startFacett = new LGeoCoordinate();
                                LGeoGradBerechnungen.KoordinatePlusOffset(srcPolygon.Coordinates[segmentStart].X, srcPolygon.Coordinates[segmentStart].Y, start, offset, out startFacett.X, out startFacett.Y);
                                vertex2d.X = startFacett.X;
                                vertex2d.Y = startFacett.Y;
                                offsetLine.Add(vertex2d);
                            }
                            
                        }
                        
                        // p1 lies at the corner on the new segment's offset line and closes the
                        // fan before the segment's far end p2.
                        vertex2d.X = p1.X;
                        vertex2d.Y = p1.Y;
                        offsetLine.Add(vertex2d);
                        vertex2d.X = p2.X;
                        vertex2d.Y = p2.Y;
                        offsetLine.Add(vertex2d);
                    }
                    else
                    {
                        // A turn of at most NOCLIP_ANGLE_DEVIATION in either sign is treated as
                        // straight, so only the end points are appended and p1, which nearly
                        // coincides with the previous p2, is dropped.
                        vertex2d.X = srcPolygon.Coordinates[segmentEnd].X;
                        vertex2d.Y = srcPolygon.Coordinates[segmentEnd].Y;
                        polygonLine.Add(vertex2d);

                        vertex2d.X = p2.X;
                        vertex2d.Y = p2.Y;
                        offsetLine.Add(vertex2d);
                    }

                    currAngle = segmentAngle;
                }
            }
            // Emits the strip still open after the last segment.
            if (polygonLine.Count + offsetLine.Count >= 3)
            {
                LGeoPolygon polygon = new LGeoPolygon();
                AddOffsetContour(ref polygon, polygonLine, offsetLine);
                AddPolygonToList(ref polygons, polygon);
            }

            // clip the resulting polygons with the base polygon
            foreach (LGeoMultiPolygon offsetPolys in polygons)
            {
                // Each group is applied to destPolygon in turn, so the result of one clip is the
                // input to the next; empty groups are skipped.
                if (offsetPolys.Polygons.Count > 0)
                    LGeoAlgorithmGPC.ClipPolygons(gpcOp, ref destPolygon, offsetPolys);
            }
            return true;
        }

        /// <summary>
        /// Produces one closed outline from a strip by taking the source vertices forward and the
        /// offset vertices backward, e.g. source A,B,C and offset A',B',C' become A,B,C,C',B',A'.
        /// </summary>
        private static void AddOffsetContour(ref LGeoPolygon destPolygon, List<GpcWrapper.Vertex> polygonLine, List<GpcWrapper.Vertex> offsetLine)
        {
            foreach (GpcWrapper.Vertex v2d in polygonLine)
            {
                destPolygon.Coordinates.Add(v2d.X, v2d.Y);
            }
            for (int i = offsetLine.Count - 1; i >= 0; --i)
            {
                destPolygon.Coordinates.Add(offsetLine[i].X, offsetLine[i].Y);
            }
        }

        /// <summary>
        /// Places newPoly into the first group where no member's bounding box intersects newPoly's
        /// box, or into a new group at the end. Example: strips S1 and S2 overlap, S3 is apart from
        /// S1: S1 forms group 1, S2 opens group 2, S3 joins group 1. The list is changed in place;
        /// the ref is never reassigned.
        /// </summary>
        private static void AddPolygonToList(ref List<LGeoMultiPolygon> destList, LGeoPolygon newPoly)
        {
            bool foundIntersect = false;
            foreach (LGeoMultiPolygon mp in destList)
            {
                // Reset per group so that a hit in an earlier group does not carry over.
                foundIntersect = false;
                foreach (LGeoPolygon p in mp.Polygons)
                {
                    if (p.Coordinates.Boundbox.HasIntersection(newPoly.Coordinates.Boundbox))
                    {
                        foundIntersect = true;
                        break;
                    }
                }
                if (!foundIntersect)
                {
                    mp.Polygons.Add(newPoly);
                    return;
                }
            }
            LGeoMultiPolygon newMultiPolygon = new LGeoMultiPolygon();
            newMultiPolygon.Polygons.Add(newPoly);
            destList.Add(newMultiPolygon);
        }

        public static bool InsetPolygon(ref LGeoMultiPolygon destPolygon, LGeoPolygon srcPolygon, LGeoExtensions.LGeoPolygonOffsetDirection offsetDirection, double offset, LGeoExtensions.PolygonOrientation srcOrientation)
        {
            return true;
        }

        /// <summary>
        /// Finds the ring's winding and insets by offset. It returns false when the winding is
        /// undetermined, and throws ArgumentException for fewer than 4 points or an open ring. The
        /// ring must therefore be closed, and OffsetPolygon's branch for open rings is not reached
        /// from here.
        /// </summary>
        public static bool InsetPolygon(ref LGeoMultiPolygon destPolygon, LGeoPolygon srcPolygon, double offset)
        {
            LGeoExtensions.PolygonOrientation srcOrientation = LGeoExtensions.PolygonOrientation.orientationClockwise;
            if (!GetPolygonOrientation(srcPolygon.Coordinates, out srcOrientation))
            {
                return false;
            }

            return OffsetPolygon(ref destPolygon, srcPolygon, LGeoExtensions.LGeoPolygonOffsetDirection.offsetInset, offset, srcOrientation);
        }

        /// <summary>
        /// Outward counterpart of InsetPolygon, with the same orientation requirements and failure
        /// cases.
        /// </summary>
        public static bool OutsetPolygon(ref LGeoMultiPolygon destPolygon, LGeoPolygon srcPolygon, double offset)
        {
            LGeoExtensions.PolygonOrientation srcOrientation = LGeoExtensions.PolygonOrientation.orientationClockwise;
            if (!GetPolygonOrientation(srcPolygon.Coordinates, out srcOrientation))
            {
                return false;
            }

            return OffsetPolygon(ref destPolygon, srcPolygon, LGeoExtensions.LGeoPolygonOffsetDirection.offsetOutset, offset, srcOrientation);
        }

        /// <summary>
        /// Builds a one-sided buffer of width offset along an open polyline and unions it into
        /// destPolygon, keeping what destPolygon already holds. At least two coordinates are
        /// required, since indices 0 and 1 are read before the loop. Unlike OffsetPolygon there is
        /// no wrap-around seed segment, so the line ends get no corner handling. The method returns
        /// true in every case.
        /// </summary>
        public static bool BufferLine(ref LGeoMultiPolygon destPolygon, LGeoCoordinateVector coordinates, double offset, LGeoExtensions.LGeoBufferDirection direction)
        {
            // Any direction other than bufferRight is treated as left, using +90 degrees and sign
            // +1.
            double polyOffsetAngle = direction == LGeoExtensions.LGeoBufferDirection.bufferRight ? -90 : 90;
            double offsetSign = direction == LGeoExtensions.LGeoBufferDirection.bufferRight ? -1.0 : 1.0;
            int segmentStart = 0, segmentEnd = 1;

            LGeoCoordinate p1 = new LGeoCoordinate();
            LGeoCoordinate p2 = new LGeoCoordinate();

            double relAngle = 0;
            // With numPoints coordinates the loop visits segments 1 to 2 through numPoints - 2 to
            // numPoints - 1; e.g. 4 coordinates give the seed 0 to 1 plus segments 1 to 2 and 2 to
            // 3.
            int numPoints = coordinates.Count;

            double segmentAngle, currAngle;
            List<GpcWrapper.Vertex> polygonLine = new List<GpcWrapper.Vertex>();
            List<GpcWrapper.Vertex> offsetLine = new List<GpcWrapper.Vertex>();

            List<LGeoMultiPolygon> polygons = new List<LGeoMultiPolygon>();

            currAngle = LGeoGradBerechnungen.WinkelZwischenZweiPunkten(coordinates[segmentStart].X, coordinates[segmentStart].Y, coordinates[segmentEnd].X, coordinates[segmentEnd].Y);
            LGeoGradBerechnungen.KoordinatePlusOffset(coordinates[segmentStart].X, coordinates[segmentStart].Y, currAngle + polyOffsetAngle, offset, out p1.X, out p1.Y);
            LGeoGradBerechnungen.KoordinatePlusOffset(coordinates[segmentEnd].X, coordinates[segmentEnd].Y, currAngle + polyOffsetAngle, offset, out p2.X, out p2.Y);

            GpcWrapper.Vertex vertex2d;
            polygonLine.Add(new GpcWrapper.Vertex { X = coordinates[segmentStart].X, Y = coordinates[segmentStart].Y });
            vertex2d.X = coordinates[segmentEnd].X;
            vertex2d.Y = coordinates[segmentEnd].Y;
            polygonLine.Add(vertex2d);

            offsetLine.Add(new GpcWrapper.Vertex { X = p1.X, Y = p1.Y });
            vertex2d.X = p2.X;
            vertex2d.Y = p2.Y;
            offsetLine.Add(vertex2d);

            // offset all lines and create offset areas
            for (int i = 1; i < numPoints - 1; ++i)
            {
                segmentStart = segmentEnd++;
                // Zero-length segments are skipped, but segmentEnd still advances and currAngle is
                // kept, so the next turn is measured against the last real segment.
                if (coordinates[segmentStart].X != coordinates[segmentEnd].X || coordinates[segmentStart].Y != coordinates[segmentEnd].Y)
                {
                    segmentAngle = LGeoGradBerechnungen.WinkelZwischenZweiPunkten(coordinates[segmentStart].X, coordinates[segmentStart].Y, coordinates[segmentEnd].X, coordinates[segmentEnd].Y);
                    LGeoGradBerechnungen.KoordinatePlusOffset(coordinates[segmentStart].X, coordinates[segmentStart].Y, segmentAngle + polyOffsetAngle, offset, out p1.X, out p1.Y);
                    LGeoGradBerechnungen.KoordinatePlusOffset(coordinates[segmentEnd].X, coordinates[segmentEnd].Y, segmentAngle + polyOffsetAngle, offset, out p2.X, out p2.Y);

                    relAngle = RelativWinkel(currAngle, segmentAngle);
                    // Same three-way turn handling as in OffsetPolygon, with direction in the role
                    // of bufDir.
                    if ((direction == LGeoExtensions.LGeoBufferDirection.bufferRight && relAngle < -NOCLIP_ANGLE_DEVIATION)
                        || (direction == LGeoExtensions.LGeoBufferDirection.bufferLeft && relAngle > NOCLIP_ANGLE_DEVIATION))
                    {
                        if (polygonLine.Count + offsetLine.Count >= 3)
                        {
                            LGeoPolygon polygon = new LGeoPolygon();
                            AddOffsetContour(ref polygon, polygonLine, offsetLine);
                            AddPolygonToList(ref polygons, polygon);
                        }

                        polygonLine.Clear();
                        offsetLine.Clear();

                        vertex2d.X = coordinates[segmentStart].X;
                        vertex2d.Y = coordinates[segmentStart].Y;
                        polygonLine.Add(vertex2d);
                        vertex2d.X = coordinates[segmentEnd].X;
                        vertex2d.Y = coordinates[segmentEnd].Y;
                        polygonLine.Add(vertex2d);

                        vertex2d.X = p1.X;
                        vertex2d.Y = p1.Y;
                        offsetLine.Add(vertex2d);
                        vertex2d.X = p2.X;
                        vertex2d.Y = p2.Y;
                        offsetLine.Add(vertex2d);
                    }
                    else if ((direction == LGeoExtensions.LGeoBufferDirection.bufferLeft && relAngle < -NOCLIP_ANGLE_DEVIATION)
                        || (direction == LGeoExtensions.LGeoBufferDirection.bufferRight && relAngle > NOCLIP_ANGLE_DEVIATION))
                    {
                        vertex2d.X = coordinates[segmentEnd].X;
                        vertex2d.Y = coordinates[segmentEnd].Y;
                        polygonLine.Add(vertex2d);

                        if (StartFacettAngle > 0 && Math.Abs(relAngle) > StartFacettAngle)
                        {
                            int facettes = (int)(Math.Abs(relAngle) / StartFacettAngle);
                            double angleStep = Math.Abs(relAngle) / ((double)facettes + 1);
                            double start = NormWinkel(currAngle + polyOffsetAngle);
                            for (int j = 0; j < facettes; ++j)
                            {
                                start = NormWinkel(start + (angleStep * -offsetSign));
                                LGeoCoordinate startFacett = new LGeoCoordinate();
                                LGeoGradBerechnungen.KoordinatePlusOffset(coordinates[segmentStart].X, coordinates[segmentStart].Y, start, offset, out startFacett.X, out startFacett.Y);
                                vertex2d.X = startFacett.X;
                                vertex2d.Y = startFacett.Y;
                                offsetLine.Add(vertex2d);
                            }

                        }

                        vertex2d.X = p1.X;
                        vertex2d.Y = p1.Y;
                        offsetLine.Add(vertex2d);
                        vertex2d.X = p2.X;
                        vertex2d.Y = p2.Y;
                        offsetLine.Add(vertex2d);
                    }
                    else
                    {
                        vertex2d.X = coordinates[segmentEnd].X;
                        vertex2d.Y = coordinates[segmentEnd].Y;
                        polygonLine.Add(vertex2d);

                        vertex2d.X = p2.X;
                        vertex2d.Y = p2.Y;
                        offsetLine.Add(vertex2d);
                    }
                    currAngle = segmentAngle;
                }
            }
            if (polygonLine.Count + offsetLine.Count >= 3)
            {
                LGeoPolygon polygon = new LGeoPolygon();
                AddOffsetContour(ref polygon, polygonLine, offsetLine);
                AddPolygonToList(ref polygons, polygon);
            }

            // merge the resulting polygons into the destination polygon
            foreach (LGeoMultiPolygon offsetPolys in polygons)
            {
                // Every group is unioned into destPolygon, so the strips on the buffer side are
                // merged with each other and with any existing area.
                if (offsetPolys.Polygons.Count > 0)
                    LGeoAlgorithmGPC.ClipPolygons(GpcWrapper.GpcOperation.Union, ref destPolygon, offsetPolys);
            }
            return true;
        }
        #endregion // offset polygon/line
    }
}
